/*
 * Static helpers that drive Spine skeletons: they start or queue named animations on a track, read
 * and scale the current track entry, and switch skins or slot attachments. The animation helpers
 * skip the call when the skeleton's current animation name already equals the requested one,
 * unless overrideAnim is set. The skin and attachment helpers reset to the setup pose so that
 * slots start from a known state. The order of reset and assignment differs between SetSkin and
 * the attachment helpers.
 */
using Assets.Scripts.Models.Spine;
using System.Collections.Generic;
using Spine;
using Spine.Unity;

namespace Assets.Scripts.Controllers.Spine
{
    public static class SpineController
    {
        #region Animation
        /// <summary>
        /// Replaces whatever plays on trackIndex at once. With overrideAnim false, asking for the
        /// animation the skeleton already names is a no-op, so calling this every frame does not
        /// restart it.
        /// </summary>
        public static void PlayAnimation(SkeletonAnimation skeletonAnimation, string animName, bool loop = false, int trackIndex = 0, bool overrideAnim = false)
        {
            if (!overrideAnim && !string.IsNullOrEmpty(skeletonAnimation.AnimationName) && skeletonAnimation.AnimationName.Equals(animName))
            {
                return;
            }
            skeletonAnimation.AnimationState.SetAnimation(trackIndex, animName, loop);
        }

        /// <summary>
        /// Queues the animation after the current entry on the track with zero delay instead of
        /// replacing it. The same name check as PlayAnimation compares against the skeleton's
        /// current animation, not the queued one.
        /// </summary>
        public static void AddAnimation(SkeletonAnimation skeletonAnimation, string animName, bool loop = false, int trackIndex = 0, bool overrideAnim = false)
        {
            if (!overrideAnim && !string.IsNullOrEmpty(skeletonAnimation.AnimationName) && skeletonAnimation.AnimationName.Equals(animName))
            {
                return;
            }
            skeletonAnimation.AnimationState.AddAnimation(trackIndex, animName, loop, 0);
        }

        /// <summary>
        /// Returns the playback time of the entry now on the track, so an entry must be playing
        /// there.
        /// </summary>
        public static float GetCurrentAnimationTime(SkeletonAnimation skeletonAnimation, int trackIndex = 0)
        {
            return skeletonAnimation.AnimationState.GetCurrent(trackIndex).AnimationTime;
        }

        public static void SetTimeScale(SkeletonAnimation skeletonAnimation, float timeScale = 1f, int trackIndex = 0)
        {
            skeletonAnimation.AnimationState.GetCurrent(trackIndex).TimeScale = timeScale;
        }
        #endregion

        public static void SetSkin(Skeleton spineSkeleton, string skinName)
        {
            spineSkeleton.SetSkin(skinName);
            // Resetting after SetSkin lets the new skin's attachments take effect on the slots.
            spineSkeleton.SetToSetupPose();
        }

        public static void SetAttachment(Skeleton spineSkeleton, SpineItem attachmentItem)
        {
            // The reset comes first and then one attachment is set, so earlier SetAttachment
            // changes on other slots are undone. Use SetAttachments to keep several at once.
            spineSkeleton.SetToSetupPose();
            spineSkeleton.SetAttachment(attachmentItem.SlotName, attachmentItem.AttachmentName);
        }

        /// <summary>
        /// Resets to the setup pose once, then applies every attachment; a reset afterwards would
        /// put the setup attachments back.
        /// </summary>
        public static void SetAttachments(Skeleton spineSkeleton, List<SpineItem> attachmentItems)
        {
            spineSkeleton.SetToSetupPose();
            foreach (var item in attachmentItems)
            {
                spineSkeleton.SetAttachment(item.SlotName, item.AttachmentName);
            }
        }
    }
}
