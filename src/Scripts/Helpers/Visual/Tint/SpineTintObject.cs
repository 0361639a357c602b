/*
 * Tints chosen slots of a Spine skeleton: the slots named exactly in Slots, plus every slot whose
 * name contains any entry of ContainsCheckedSlots.
 */
using System.Linq;
using Spine.Unity;
using UnityEngine;

namespace Assets.Scripts.Helpers.Visual.Tint
{
    /// <summary>
    /// For Spine Objects.
    /// </summary>
    public class SpineTintObject : TintedObject
    {
        public SkeletonAnimator Skeleton;
        [SpineSlot]
        public string[] Slots;
        public string[] ContainsCheckedSlots;

        private void Reset()
        {
            Skeleton = GetComponentInChildren<SkeletonAnimator>();
        }

        public override void SetColor(Color col)
        {
            var containsedSlots = ContainsCheckedSlots.SelectMany(x => Skeleton.skeleton.slots.FindAll(y => y.Data.Name.Contains(x)));
            // Union drops a slot matched by both lists, so each slot is coloured once. FindSlot
            // yields null for an unknown name, hence the null check below.
            var slotsToApply = Slots.Select(x => Skeleton.skeleton.FindSlot(x)).Union(containsedSlots);

            foreach (var slot in slotsToApply)
            {
                slot?.SetColor(col);
            }
        }
    }
}
