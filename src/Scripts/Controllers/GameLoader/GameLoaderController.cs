/*
 * Runs when the game starts: on the first launch it plays an intro video and then loads
 * SceneToLoad, and on later launches it loads the scene at once. A bool stored in ObscuredPrefs
 * tells the two cases apart. Both paths end in SceneLoadOperation, which runs on
 * CoroutineController. That coroutine shows the loading screen, waits for the async load, and then
 * hands the loading UI to the common UI canvas. Last, it destroys this object's whole root
 * hierarchy.
 */
using System.Collections;
using Assets.Raldadex.CreaVideo;
using Assets.Raldadex.CreaVideo.Args;
using Assets.Scripts.Controllers.Common;
using Assets.Scripts.Controllers.Loading;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

namespace Assets.Scripts.Controllers.GameLoader
{
    public class GameLoaderController : MonoBehaviour
    {
        #region Public Variables
        /// <summary>
        /// Set in Awake, so it points to the last instance that woke.
        /// </summary>
        public static GameLoaderController Instance;

        public string SceneToLoad;

        public VideoClip StartVideoClip;
        #endregion

        #region Private Variables
        
        private LoadingController _loadingController;
        #endregion

        #region Unity Functions
        
        private void Awake()
        {
            Instance = this;
            
            _loadingController = LoadingController.Instance;
        }

        private void Start()
        {
            // The flag is written before the video starts, so a session that closes during the
            // video still counts as having seen it.
            if (!ObscuredPrefs.GetBool("FirstSession", false))
            {
                ObscuredPrefs.SetBool("FirstSession", true);

                // Subscribing before PlayImmediate means the end of the video can't be missed; the
                // handler removes itself after one call.
                CreaVideoPlayer.VideoPlayerLoopPointReached += OnVideoPlayerLoopPointReached;

                var liList = new PlayVideoArgs
                {
                    VideoArgs = new VideoClipArgs
                    {
                        VideoClip = StartVideoClip,
                        VideoRenderMode = VideoRenderMode.RenderTexture,
                        VideoAspectRatio = VideoAspectRatio.FitHorizontally,
                        ShowBackgroundBlocker = true,
                        ShowPauseButton = false,
                        ShowCloseButton = false,
                        PlayImmediateWhenReady = true,
                        VideoAlpha = 1f,
                        IsLoop = false,
                        PlaybackSpeed = 1f
                    },
                    AudioArgs = new AudioSourceArgs
                    {
                        VideoAudioOutputMode = VideoAudioOutputMode.AudioSource,
                        IsMute = false
                    }
                };
                
                CreaVideoController.Instance.PlayImmediate(liList);
            }
            else
            {
                // The scene load must run on CoroutineController because this object's root is
                // destroyed at the end of SceneLoadOperation.
                CoroutineController.StartChildCoroutine(SceneLoadOperation(SceneToLoad));
            }
        }

        private void OnVideoPlayerLoopPointReached(bool isStopped)
        {
            // The handler unsubscribes first, so the scene load starts only once even if the
            // player raises the event again.
            CreaVideoPlayer.VideoPlayerLoopPointReached -= OnVideoPlayerLoopPointReached;
            
            CoroutineController.StartChildCoroutine(SceneLoadOperation(SceneToLoad));
        }
        #endregion

        #region Custom Functions
        
        /// <summary>
        /// The steps must stay in this order: loading screen, async load, hide, reparent, destroy.
        /// </summary>
        private IEnumerator SceneLoadOperation(string sceneName)
        {
            _loadingController.ShowLoading(LoadingController.LoadingType.Initial,  true);
            
            yield return new WaitForEndOfFrame(); // Has to wait for end of the loading animation to finish, otherwise animation is stuck.

            var asyncOperation = SceneManager.LoadSceneAsync(sceneName);

            yield return CoroutineController.StartChildCoroutine(LoadSceneProgress(asyncOperation));
            
            _loadingController.HideLoading();
            
            // This must happen before Destroy, because destroying the root also destroys its
            // children; if the loading UI sits in this hierarchy, moving it first keeps it alive.
            _loadingController.transform.SetParent(Luca.Instance.CommonUIController.TransformUICanvasMatchWidth, false);
            
            Destroy(transform.root.gameObject);
        }

        /// <summary>
        /// Polls isDone once per frame and ends on the first frame the load reports done.
        /// </summary>
        private IEnumerator LoadSceneProgress(AsyncOperation asyncOperation)
        {
            while (!asyncOperation.isDone)
            {
                yield return null;
            }
        }
        #endregion
    }
}
