/*
 * Runs the mark browsing mode. It lists marks, places a screen point for each mark's 3D position,
 * and opens a detail panel with title, description, one image or video and an optional link.
 * ShowViewModel(true) builds the list and the points from MarkController's marks, keyed by mark
 * id. Selecting a list item or a point fills the panel, moves the camera to the mark's saved view
 * and re-projects the points 0.1 seconds later. Camera operations also re-project the points:
 * points at 90 degrees or more from the camera are hidden, and the rest are moved to their canvas
 * positions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DordaTra.LCC.App;
using DordaTra.LCC.Res;
using DordaTra.LCC.UI.Controller;
using DordaTra.LCC.Event;
using DordaTra.LCC.Model;
using TMPro;
using Cinemachine;
using UnityEngine.Video;


namespace DordaTra.LCC.UI.View
{
    public class MarkView : BaseView
    {
        public const string PATH = "ui/mark/mark_view";

        /// <summary>
        /// The box the main image is fitted into by the mainTexture setter.
        /// </summary>
        [SerializeField] private Vector2 m_MaxViewSize = new Vector2(926, 545);
        [SerializeField] private RectTransform m_MarkPointItemRoot;
        [SerializeField] private Hover m_Hover;
        [SerializeField] private MarkItem m_MarkItemTemplate;
        [SerializeField] private RectTransform m_MarkPointRoot;
        [SerializeField] private MarkPointItem m_MarkPointItemTemplate;


        [SerializeField] private RectTransform m_ViewRoot;

        [SerializeField] private RectTransform m_RightRoot;

        [SerializeField] private RectTransform m_ViewPanelRoot;
        [SerializeField] private RectTransform m_ImgRoot;
        [SerializeField] private RectTransform m_ContentRoot;
        [SerializeField] private ScrollRect m_ContentScrollRect;
        [SerializeField] private Button m_ViewBackBtn;
        [SerializeField] private RawImage m_ViewMainImg;
        [SerializeField] private VideoPlayer m_VideoPlayer;
        [SerializeField] private RawImage m_VideoPlayerImg;
        [SerializeField] private RectTransform m_VideoPlayerRoot;
        [SerializeField] private Slider m_VideoPlayerSlider;
        [SerializeField] private Button m_PlayBtn;
        [SerializeField] private Button m_PauseBtn;

        [SerializeField] private RectTransform m_LinkRoot;
        [SerializeField] private TextMeshProUGUI m_LinkTMP;
        [SerializeField] private Button m_LinkBtn;

        [SerializeField] private RectTransform m_MarkItemViewRoot;
        [SerializeField] private TextMeshProUGUI m_TitleTMP;
        [SerializeField] private TextMeshProUGUI m_DescriptionTMP;

        [SerializeField] private RectTransform m_UnfoldRoot;
        [SerializeField] private Button m_FoldoutBtn;
        [SerializeField] private Button m_UnfoldBtn;

        private Vector3 _point;

        private float _lastFoldoutTime;

        private readonly Dictionary<int, MarkItem> _markItemDic = new Dictionary<int, MarkItem>();
        private readonly Dictionary<int, MarkPointItem> _markPointItemDic = new Dictionary<int, MarkPointItem>();
        private MarkPointItem _tempMarkPointItem;

        private readonly Dictionary<int, Vector3> _pointDic = new Dictionary<int, Vector3>();
        /// <summary>
        /// Both dictionaries are keyed by mark id. _pointDic holds world positions, and
        /// _canvasPosDic holds the last canvas position computed while a point faced the camera.
        /// Entries are only overwritten, so a point that turns away keeps its old canvas position.
        /// </summary>
        private readonly Dictionary<int, Vector3> _canvasPosDic = new Dictionary<int, Vector3>();

        /// <summary>
        /// Stays -1 until a mark is selected. The link button looks up the mark by this id.
        /// </summary>
        private int _selectedId = -1;

        /// <summary>
        /// A single texture that is reused for every image load and destroyed in OnDestroy.
        /// </summary>
        private Texture2D _cacheTexture2D;
        private RenderTexture _renderTexture;

        /// <summary>
        /// Video time saved by the pause button and restored by the play button. StopVideoPlay
        /// resets it to 0.
        /// </summary>
        private double _currentTime;

        public static MarkView OpenView()
        {
            return Open<MarkView>(PATH, LayerType.UI);
        }

        private Texture mainTexture
        {
            set
            {
                // A null texture is ignored. Sizing happens only in View mode, and in other modes
                // the image is left untouched.
                if (value == null)
                    return;

                float width = value.width;
                float height = value.height;
                switch (markType)
                {
                    case MarkType.None:
                        break;
                    case MarkType.View:
                    {
                        RectTransform imgRectTransform = m_ViewMainImg.rectTransform;
                        m_ViewMainImg.texture = value;
                        // Example: a 1852x545 image gives widthRatio=2 and heightRatio=1. Width wins,
                        // so the size becomes 926x272.5 and fits the 926x545 box.
                        float widthRatio = width / m_MaxViewSize.x;
                        float heightRatio = height / m_MaxViewSize.y;

                        // The larger ratio is the limiting side, and dividing both sides by it
                        // keeps the aspect ratio. Smaller images are scaled up: a 463x272.5 image
                        // gives 0.5 and 0.5, ties go to width, and the result is 926x545.
                        if (widthRatio >= heightRatio)
                            imgRectTransform.sizeDelta = new Vector2(m_MaxViewSize.x, height / widthRatio);
                        else
                            imgRectTransform.sizeDelta = new Vector2(width / heightRatio, m_MaxViewSize.y);
                        break;
                    }
                    default:
                        break;
                }
            }
        }

        public override string uiPath => PATH;

        public MarkType markType { get; set; }

        protected override void Initialize()
        {
            base.Initialize();

            // The right panel starts hidden until the unfold button shows it.
            m_RightRoot.gameObject.SetActive(false);
        }

        private void Start()
        {
            // LoadImage resizes a texture to the loaded image, so every load first resets this one
            // to 2048x2048 with ReinitializeCacheTexture2D.
            _cacheTexture2D = new Texture2D(2048, 2048, TextureFormat.RGBA32, false);
            ReinitializeCacheTexture2D();

            // The video target is sized from the main image rect's size at Start, before any image
            // has resized that rect.
            Vector2 maxSize = m_ViewMainImg.rectTransform.sizeDelta;
            _renderTexture = RenderTexture.GetTemporary((int)maxSize.x, (int)maxSize.y);
            m_VideoPlayer.targetTexture = _renderTexture;
            m_VideoPlayerImg.texture = _renderTexture;

            // Every camera operation re-projects the mark points. The subscription is removed in
            // OnDestroy.
            AppMgr.Instance.OnCameraOperateHandler += CameraOperateHandler;

            m_ViewBackBtn.onClick.AddListener(OnViewBackBtnClickHandler);
            m_FoldoutBtn.onClick.AddListener(OnFoldoutBtnClickHandler);
            m_UnfoldBtn.onClick.AddListener(OnUnfoldBtnClickHandler);
            m_PlayBtn.onClick.AddListener(OnPlayBtnClickHandler);
            m_PauseBtn.onClick.AddListener(OnPauseBtnClickHandler);
            m_LinkBtn.onClick.AddListener(OnLinkBtnClickHandler);
        }

        private void OnDestroy()
        {
            AppMgr.Instance.OnCameraOperateHandler -= CameraOperateHandler;

            m_ViewBackBtn.onClick.RemoveListener(OnViewBackBtnClickHandler);
            m_FoldoutBtn.onClick.RemoveListener(OnFoldoutBtnClickHandler);
            m_UnfoldBtn.onClick.RemoveListener(OnUnfoldBtnClickHandler);
            m_PlayBtn.onClick.RemoveListener(OnPlayBtnClickHandler);
            m_PauseBtn.onClick.RemoveListener(OnPauseBtnClickHandler);
            m_LinkBtn.onClick.RemoveListener(OnLinkBtnClickHandler);

            // The texture was created in code, so it is destroyed explicitly. The temporary render
            // texture is returned to Unity's pool.
            Destroy(_cacheTexture2D);
            if (_renderTexture) RenderTexture.ReleaseTemporary(_renderTexture);
        }

        public override void OnClose()
        {
        }

        private void CameraOperateHandler()
        {
            RecalcPointsPos();
        }

        /// <summary>
        /// The detail panel is always hidden here. markType must be set before generation, because
        /// GenerateMarkItem chooses the parent from it. Dictionary.Add throws on an id that is
        /// already present, so the view must be hidden before it is shown again.
        /// </summary>
        public void ShowViewModel(bool show)
        {
            m_ViewRoot.gameObject.SetActive(show);
            m_MarkPointItemRoot.gameObject.SetActive(show);
            m_ViewPanelRoot.gameObject.SetActive(false);
            markType = show ? MarkType.View : MarkType.None;

            if (show)
            {
                GenerateMarkItems();
                GenerateMarkPointItems();
            }
            else
            {
                ClearMarkItems();
                ClearMarkPointItems();
            }
        }

        #region mark item

        /// <summary>
        /// Creates one list item per mark in list order. showLine is false only for the last item:
        /// with 3 marks, the first two show a line. A repeated mark id throws in Add.
        /// </summary>
        private void GenerateMarkItems()
        {
            List<MarkData> markDatas = MarkController.Instance.markInfo.marks;
            if (markDatas == null || markDatas.Count <= 0)
                return;

            for (int i = 0, num = markDatas.Count; i < num; i++)
            {
                MarkData markData = markDatas[i];
                MarkItem markItem = GenerateMarkItem();
                markItem.selected = false;
                markItem.showLine = i < num - 1;
                markItem.markData = markData;
                _markItemDic.Add(markData.id, markItem);
            }
        }

        private MarkItem GenerateMarkItem()
        {
            MarkItem markItem = m_MarkItemTemplate.gameObject.GenerateCopy<MarkItem>();
            markItem.gameObject.SetActive(true);

            // In modes other than View, the copy is not reparented here.
            switch (markType)
            {
               case MarkType.None:
                    break;
                case MarkType.View:
                    markItem.transform.SetParent(m_MarkItemViewRoot, false);
                    break;
                default:
                    break;
            }

            markItem.onSelectedHandler += OnMarkItemSelectedHandler;

            return markItem;
        }

        /// <summary>
        /// Fills the detail panel from the mark, clears the other list items' selection, records
        /// the id, moves the camera to the mark's view, and schedules re-projection.
        /// </summary>
        private void OnMarkItemSelectedHandler(int id)
        {
            Debugger.Log($"OnMarkItemSelectedHandler:{id}");

            MarkData markData = MarkController.Instance.markInfo.GetMarkData(id);
            if (markData == null)
                return;

            if (markType == MarkType.View)
            {
                m_ViewPanelRoot.gameObject.SetActive(true);
                // The text area is hidden only when both title and description are empty.
                if (string.IsNullOrEmpty(markData.title) && string.IsNullOrEmpty(markData.description))
                {
                    m_ContentRoot.gameObject.SetActive(false);
                }
                else
                {
                    m_ContentRoot.gameObject.SetActive(true);
                    m_TitleTMP.text = markData.title;
                    m_DescriptionTMP.text = markData.description;
                    // The layout is rebuilt first so the new text size is known. Scroll position 1
                    // is the top.
                    LayoutRebuilder.ForceRebuildLayoutImmediate(m_DescriptionTMP.rectTransform);
                    m_ContentScrollRect.verticalNormalizedPosition = 1;
                }

                // Only the first media item is shown. Media types other than image and video clear
                // both the image and the video areas.
                MediaItem mediaItem = markData.GetFirstMediaItem();
                if (mediaItem != null && mediaItem.mediaType == "image")
                {
                    byte[] fileBytes = ResMgr.Instance.LoadBytes(LCCCtrlMgr.Instance.BaseDir + "/" + mediaItem.path);
                    ReinitializeCacheTexture2D();
                    // If decoding fails, mainTexture is not assigned and the RawImage keeps the
                    // texture it had before.
                    if (_cacheTexture2D.LoadImage(fileBytes))
                    {
                        mainTexture = _cacheTexture2D;
                    }

                    m_ImgRoot.gameObject.SetActive(true);
                    m_VideoPlayerRoot.gameObject.SetActive(false);
                    StopVideoPlay();
                }
                else if (mediaItem != null && mediaItem.mediaType == "video")
                {
                    m_ImgRoot.gameObject.SetActive(false);
                    m_VideoPlayerRoot.gameObject.SetActive(true);
                    // The URL is BaseDir joined with the item path by "/". Playback and the slider
                    // loop restart from 0 on every selection.
                    m_VideoPlayer.url = LCCCtrlMgr.Instance.BaseDir + "/" + mediaItem.path;
                    PlayVideoPlayer();
                }
                else
                {
                    m_ImgRoot.gameObject.SetActive(false);
                    m_VideoPlayerRoot.gameObject.SetActive(false);
                    StopVideoPlay();
                }

                if (string.IsNullOrEmpty(markData.link))
                {
                    m_LinkRoot.gameObject.SetActive(false);
                }
                else
                {
                    m_LinkRoot.gameObject.SetActive(true);
                    // Without a link title, the raw link is shown as the text.
                    if (string.IsNullOrEmpty(markData.linkTitle))
                        m_LinkTMP.text = markData.link;
                    else
                        m_LinkTMP.text = markData.linkTitle;

                    // The button is resized to the rebuilt text rect, so the clickable area
                    // matches the shown text.
                    LayoutRebuilder.ForceRebuildLayoutImmediate(m_LinkTMP.rectTransform);
                    (m_LinkBtn.transform as RectTransform).sizeDelta = m_LinkTMP.rectTransform.sizeDelta;
                }
            }

            // Only the other items are deselected. This method leaves the selected flag of item id
            // unchanged.
            foreach (var kv in _markItemDic)
            {
                if (kv.Key != id && kv.Value.selected)
                    kv.Value.selected = false;
            }

            _selectedId = id;
            SetDefaultViewPoint(markData);

            // Re-projection is deferred 0.1 seconds with Invoke instead of running right after the
            // camera call, so the points are placed against the camera pose at that time.
            Invoke(nameof(RecalcPointsPos), 0.1f);
        }

        /// <summary>
        /// After this loop, at most the item with this id is selected, and every other item is
        /// deselected.
        /// </summary>
        private void SelectMarkItem(int id)
        {
            foreach (var kv in _markItemDic)
            {
                kv.Value.selected = kv.Key == id;
            }
        }

        private void ClearMarkItems()
        {
            foreach (var kv in _markItemDic)
            {
                Destroy(kv.Value.gameObject);
            }

            _markItemDic.Clear();
        }

        #endregion

        #region mark point

        /// <summary>
        /// Each mark's position is converted to world space and gets a point. An exception for one
        /// mark is logged and skipped, so the remaining marks still get points. A single
        /// re-projection runs at the end.
        /// </summary>
        private void GenerateMarkPointItems()
        {
            List<MarkData> markDatas = MarkController.Instance.markInfo.marks;
            if (markDatas == null || markDatas.Count <= 0)
                return;

            for (int i = 0, num = markDatas.Count; i < num; i++)
            {
                MarkData markData = markDatas[i];
                try
                {
                    Vector3 worldPos = LCCCtrlMgr.Instance.LCCObjectToWorldSpace(markData.markPosition.ToVector3());
                    MarkPointItem markPointItem = GenerateMarkPointItem(worldPos);
                    markPointItem.markData = markData;
                    _pointDic.Add(markData.id, worldPos);
                    _markPointItemDic.Add(markData.id, markPointItem);
                }
                catch (Exception e)
                {
                    Debugger.LogError($"generate mark point {markData.id} fail!");
                    Debugger.LogException(e);
                }
            }

            RecalcPointsPos();
        }

        private MarkPointItem GenerateMarkPointItem(Vector3 point)
        {
            Debugger.Log($"GenerateMarkPointItem:{point}");

            // The point is placed at its projected UI position at once, and RecalcPointsPos
            // refines it later.
            MarkPointItem markPointItem = m_MarkPointItemTemplate.gameObject.GenerateCopy<MarkPointItem>(m_MarkPointRoot);
            markPointItem.gameObject.SetActive(true);
            markPointItem.worldPos = point;
            markPointItem.SetPos(UIMgr.Instance.WorldToUIPos(point));
            markPointItem.RefreshScale();
            markPointItem.onSelectedHandler += OnMarkPointItemSelectedHandler;

            return markPointItem;
        }

        /// <summary>
        /// In View mode, a point click selects the matching list item and runs the list handler. In
        /// other modes, it only moves the camera and schedules re-projection.
        /// </summary>
        private void OnMarkPointItemSelectedHandler(int id)
        {
            Debugger.Log($"OnMarkPointItemSelectedHandler:{id}");

            MarkData markData = MarkController.Instance.markInfo.GetMarkData(id);
            if (markData == null)
                return;

            if (markType == MarkType.View)
            {
                SelectMarkItem(id);
                OnMarkItemSelectedHandler(id);
            }

            SetDefaultViewPoint(markData);

            Invoke(nameof(RecalcPointsPos), 0.1f);
        }

        /// <summary>
        /// Clears all three id-keyed dictionaries so the next generation starts empty.
        /// </summary>
        private void ClearMarkPointItems()
        {
            foreach (var kv in _markPointItemDic)
            {
                Destroy(kv.Value.gameObject);
            }

            _markPointItemDic.Clear();
            _pointDic.Clear();
            _canvasPosDic.Clear();

            if (_tempMarkPointItem != null)
                Destroy(_tempMarkPointItem.gameObject);
        }

        #endregion

        #region video player

        private void PlayVideoPlayer()
        {
            // The slider restarts at 0, and the pause button is shown while the video plays.
            m_VideoPlayerSlider.value = 0;
            m_VideoPlayer.Play();
            m_PauseBtn.gameObject.SetActive(true);
            m_PlayBtn.gameObject.SetActive(false);

            // Started by name so StopCoroutine(nameof(...)) can stop it. The loop of an earlier
            // Play is stopped first, so only one runs.
            StopCoroutine(nameof(VideoPlayerPlayingCoroutine));
            StartCoroutine(nameof(VideoPlayerPlayingCoroutine));
        }

        /// <summary>
        /// Resets the saved time, so the next resume starts from 0. It also stops the slider loop.
        /// </summary>
        private void StopVideoPlay()
        {
            m_VideoPlayer.Stop();
            _currentTime = 0;
            m_VideoPlayerSlider.value = 0;
            m_PauseBtn.gameObject.SetActive(false);
            m_PlayBtn.gameObject.SetActive(true);

            StopCoroutine(nameof(VideoPlayerPlayingCoroutine));
        }

        /// <summary>
        /// Each frame, the slider is set to time divided by length: 15 s of a 60 s video gives
        /// 0.25. While length is still 0, the slider is left as it is.
        /// </summary>
        private IEnumerator VideoPlayerPlayingCoroutine()
        {
            while (true)
            {
                if (m_VideoPlayer.length > 0)
                {
                    m_VideoPlayerSlider.value = (float)(m_VideoPlayer.time / m_VideoPlayer.length);
                }

                yield return null;
            }
        }

        #endregion

        /// <summary>
        /// Only SelfMode and PivotMode move the camera. Any other perspective leaves it unchanged.
        /// </summary>
        private void SetDefaultViewPoint(MarkData markData)
        {
            PerspectiveType perspectiveType = AppMgr.Instance.PerspectiveType;
            switch (perspectiveType)
            {
                case PerspectiveType.SelfMode:
                     Vector3 position = LCCCtrlMgr.Instance.LCCObjectToWorldSpace(markData.viewPosition.ToVector3());
                     Quaternion rotation = Quaternion.identity;
                    // A saved Euler angle takes priority over the saved quaternion whenever it is
                    // present.
                    if (markData.viewEuler != null)
                    {
                        rotation = Quaternion.Euler(LCCCtrlMgr.Instance.LCCObjectToWorldSpace(markData.viewEuler.ToVector3()));
                    }
                    else
                    {
                        rotation = LCCCtrlMgr.Instance.LCCObjectToWorldSpace(markData.viewRotation.ToQuaternion());
                    }

                    //设置摄像机位置
                    AppMgr.Instance.SetCameraTransform(position, rotation);
                    break;

                case PerspectiveType.PivotMode:
                     Vector3 center = LCCCtrlMgr.Instance.LCCObjectToWorldSpace(markData.viewPosition.ToVector3());
                     float radius = AppMgr.Instance.OrbitRadius;
                     Quaternion quat = Quaternion.identity;
                    if (markData.viewEuler != null)
                    {
                        quat = Quaternion.Euler(LCCCtrlMgr.Instance.LCCObjectToWorldSpace(markData.viewEuler.ToVector3()));
                    }
                    else
                    {
                        quat = LCCCtrlMgr.Instance.LCCObjectToWorldSpace(markData.viewRotation.ToQuaternion());
                    }
                    // Orbit mode puts the camera radius units behind the saved position, looking
                    // along the view's forward direction, so the mark is in front of it.
                    Vector3 viewForward=(quat * Vector3.forward).normalized;
                    // Example: center (0, 0, 10), forward (0, 0, 1) and radius 5 put the camera at
                    // (0, 0, 5).
                    Vector3 pos = center - viewForward * radius;
                    Quaternion rot = Quaternion.LookRotation(viewForward);
                    //设置摄像机位置
                    AppMgr.Instance.SetOrbitCameraTransform(pos, rot, radius);
                    break;
            }
        }

        /// <summary>
        /// Nothing is projected when no mode is active. Otherwise visibility and canvas positions
        /// are recomputed first, and then applied.
        /// </summary>
        private void RecalcPointsPos()
        {
            if (markType == MarkType.None)
                return;

            RecalcPointsPosOnCanvas();
            UpdateCanvasPos();
        }

        private void RecalcPointsPosOnCanvas()
        {
            foreach (var kv in _pointDic)
            {
                _markPointItemDic.TryGetValue(kv.Key, out var markPointItem);
                float angle = AppMgr.Instance.CalcIncludedAngleWithCamera(kv.Value);
                // At 90 degrees or more, for example 120, the point is hidden with zero scale, and
                // its canvas position is not recomputed.
                if (angle >= 90f)
                {
                    if (markPointItem != null)
                        markPointItem.transform.SetScaleZero();
                }
                else
                {
                    if (markPointItem != null)
                        markPointItem.transform.SetScaleOne();

                    _canvasPosDic[kv.Key] = UIMgr.Instance.WorldToUIPos(kv.Value);
                }
            }
        }

        private void UpdateCanvasPos()
        {
            foreach (var kv in _markPointItemDic)
            {
                // Points that have never been in front of the camera have no canvas entry and are
                // not moved.
                if (_canvasPosDic.TryGetValue(kv.Key, out var canvasPos))
                {
                    kv.Value.SetPos(canvasPos);
                    kv.Value.RefreshScale();
                }
            }
        }

        /// <summary>
        /// Returns Unity's success flag, which the callers here ignore.
        /// </summary>
        private bool ReinitializeCacheTexture2D()
        {
            return _cacheTexture2D.Reinitialize(2048, 2048);
        }

        #region mark event

        private void OnViewBackBtnClickHandler()
        {
            StopVideoPlay();
            m_ViewPanelRoot.gameObject.SetActive(false);
        }

        /// <summary>
        /// Folding hides the right panel and shows the unfold control. Unfolding reverses this.
        /// </summary>
        private void OnFoldoutBtnClickHandler()
        {
            m_RightRoot.gameObject.SetActive(false);
            m_UnfoldRoot.gameObject.SetActive(true);
        }

        private void OnUnfoldBtnClickHandler()
        {
            m_RightRoot.gameObject.SetActive(true);
            m_UnfoldRoot.gameObject.SetActive(false);
        }

        private void OnPlayBtnClickHandler()
        {
            // When paused, the player seeks to the time saved by the pause handler before
            // resuming.
            if (m_VideoPlayer.isPaused)
            {
                m_VideoPlayer.time = _currentTime;
                m_VideoPlayer.Play();
            }

            m_PauseBtn.gameObject.SetActive(true);
            m_PlayBtn.gameObject.SetActive(false);
        }

        private void OnPauseBtnClickHandler()
        {
            // The time is saved only if the video was actually playing. The buttons swap in either
            // case.
            if (m_VideoPlayer.isPlaying)
            {
                m_VideoPlayer.Pause();
                _currentTime = m_VideoPlayer.time;
            }

            m_PauseBtn.gameObject.SetActive(false);
            m_PlayBtn.gameObject.SetActive(true);
        }
         /// <summary>
         /// Finds the link through _selectedId. The video is paused before the URL opens through
         /// Application.OpenURL.
         /// </summary>
         private void OnLinkBtnClickHandler()
        {
            MarkData markData = MarkController.Instance.markInfo.GetMarkData(_selectedId);
            if (markData == null)
                return;

            OnPauseBtnClickHandler();
            Application.OpenURL(markData.link);
        }

        #endregion mark event
    }
}
