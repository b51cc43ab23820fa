/*
 * Draws one measurement as UI items over a 3D view: either a polyline of distances or a closed
 * area polygon. The world points come from screen clicks or from stored right-handed coordinates.
 * A four-state status drives the flow: ReadyDraw arms it, each click goes through DrawExecutor, a
 * per-frame coroutine drags the newest dashed segment after the mouse, and FinishDraw trims that
 * segment or closes the polygon. Points, lines and labels are kept in dictionaries keyed by point
 * index and line index, where line k joins point k to point k+1 and label k measures line k.
 * Update and the camera events reproject world points into a cached canvas-position table, which
 * UpdateCanvasPos pushes into every item. Hovering a label opens a shared delete prompt whose
 * confirm removes one line or resets the whole item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DordaTra.Common.Utils;
using DordaTra.LCC.App;
using DordaTra.LCC.Model;
using DordaTra.LCC.UI.Controller;
using UnityEngine;

namespace DordaTra.LCC.UI.View
{
    /// <summary>
    /// GroupIndex is copied into every item this instance clones and is passed with its events; it
    /// stays -1 after ResetItem until set again. Points, lines, fills and labels are cloned from
    /// the template fields under m_Root, while the delete and archiving items are single serialized
    /// children that are only shown, hidden or bound here.
    /// </summary>
    public class MeasurerItem : MonoBehaviour
    {
        /// <summary>
        /// Parent of every cloned point, line, polygon and label; RecalcPointsPosOnCanvas
        /// deactivates it when no point lies inside the camera frustum and reactivates it when one
        /// does.
        /// </summary>
        [SerializeField] private Transform m_Root;

        /// <summary>
        /// Templates copied with GenerateCopy under m_Root for each new point, line, polygon fill
        /// and number label.
        /// </summary>
        [SerializeField] private PointItem m_PointItemTemplate;
        [SerializeField] private LineItem m_LineItemTemplate;
        [SerializeField] private PolygonItem m_PolygonItemTemplate;
        [SerializeField] private NumberItem m_NumberItemTemplate;
        /// <summary>
        /// One delete prompt shared by all lines and the polygon; TraceGeometry binds it to
        /// whichever item is hovered, and it reports back through OnDeleteHandler or
        /// OnCancelHandler with the index it was given.
        /// </summary>
        [SerializeField] private DeleteItem m_DeleteItem;

        /// <summary>
        /// Applied to every line generated while IsArchiving is true.
        /// </summary>
        [Header("存档线颜色")] [SerializeField] private Color m_ArchivingColor = Color.white;

        /// <summary>
        /// Label for an archived measurement; it follows the two-thirds point of line
        /// m_ArchivingItem.LineIndex, or in area mode sits 40 units below the area label.
        /// </summary>
        [SerializeField] private ArchivingItem m_ArchivingItem;

        /// <summary>
        /// -1 means unassigned; ResetItem restores it.
        /// </summary>
        public int GroupIndex { get; set; } = -1;

        /// <summary>
        /// Point markers keyed by point index, using the same keys as _pointDic.
        /// </summary>
        private readonly Dictionary<int, PointItem> _pointItemDic = new Dictionary<int, PointItem>();
        /// <summary>
        /// Lines keyed by line index; each records the point keys it joins in startIndex and
        /// endIndex. While drawing, the newest entry is the dashed segment whose end key has no
        /// point yet.
        /// </summary>
        private readonly Dictionary<int, LineItem> _lineItemDic = new Dictionary<int, LineItem>();
        /// <summary>
        /// Edge-length labels keyed by the index of the line they measure; the area label is held
        /// separately in _polygonAreaNumberItem.
        /// </summary>
        private readonly Dictionary<int, NumberItem> _numberItemDic = new Dictionary<int, NumberItem>();
        /// <summary>
        /// The area path reads _pointDic[0] through _pointDic[n-1] directly, so while a polygon is
        /// drawn the keys must run contiguously from 0.
        /// </summary>
        private readonly Dictionary<int, Vector3> _pointDic = new Dictionary<int, Vector3>(); // 世界坐标

        /// <summary>
        /// Written by RecalcPointsPosOnCanvas and HidePointsOnCanvas, and read by UpdateCanvasPos,
        /// which copies each entry into the marker, the line ends and the polygon vertex with the
        /// same point key.
        /// </summary>
        private readonly Dictionary<int, Vector3> _canvasPosDic = new Dictionary<int, Vector3>(); // UI坐标

        //异常场景：部分点位图层生成失败，可以等待绘制
        private readonly List<Vector3> _waitingDrawPoints = new List<Vector3>();


        /// <summary>
        /// Backing field; writes go through drawStatus so that transitions are logged.
        /// </summary>
        private DrawStatus _drawStatus = DrawStatus.None;
        private bool _isArchiving;
        
        /// <summary>
        /// Newest line generated. While drawing it is the dashed segment whose far end tracks the
        /// mouse; after an area FinishDraw it is the closing edge.
        /// </summary>
        private LineItem _currentLineItem;
        /// <summary>
        /// Only created in Area mode: the fill appears with the second point, the area label with
        /// the third.
        /// </summary>
        private PolygonItem _currentPolygonItem;
        private NumberItem _polygonAreaNumberItem;

        /// <summary>
        /// Next free point and line keys. They only grow during one drawing, so a deleted key is
        /// not handed out again until ResetItem sets both back to 0.
        /// </summary>
        private int _pointIndex;
        private int _lineIndex;
        /// <summary>
        /// World position of the newest accepted point; each new edge label measures
        /// Vector3.Distance from it to the next point.
        /// </summary>
        private Vector3 _lastPoint = Vector3.zero;
        /// <summary>
        /// True while the delete prompt is open for a line or the polygon.
        /// </summary>
        private bool _isOperating;
        /// <summary>
        /// Raised with GroupIndex on the first clicked point only; stored points replayed by
        /// DrawFixedPointExecutor do not raise it.
        /// </summary>
        public event Action<int> OnDrawStartHandler;
        /// <summary>
        /// Raised with the point key and world position for each accepted click; a click rejected
        /// by the area shape checks raises nothing.
        /// </summary>
        public event Action<int, Vector3> OnPointSelectedHandler;
        /// <summary>
        /// Raised with GroupIndex when the world point table is found empty, and when the polygon
        /// is deleted.
        /// </summary>
        public event Action<int> OnPointsEmptyHandler;
        /// <summary>
        /// Raised with true when the delete prompt opens and with false when it is cancelled or
        /// confirmed.
        /// </summary>
        public event Action<bool> OnGeometryItemOperationHandler;
        public MeasurerMgr MeasurerMgr { get; set; }
        public MeasureType MeasureType { get; set; }
        public MeasureData MeasureData { get; set; }

        /// <summary>
        /// Logs each real transition; assigning the current value does nothing.
        /// </summary>
        private DrawStatus drawStatus
        {
            get => _drawStatus;
            set
            {
                if (_drawStatus == value) return;
                Debugger.Log($"{_drawStatus} ===> {value}");
                _drawStatus = value;
            }
        }
        public bool IsDrawing => drawStatus == DrawStatus.Drawing;

        public bool IsOperating => _isOperating;

        /// <summary>
        /// True until the first point marker is generated, and again once every marker has been
        /// removed.
        /// </summary>
        public bool IsBeforeDraw => _pointItemDic.Count == 0;

        /// <summary>
        /// Setting true shows m_ArchivingItem only when MeasureData.description has text, binding
        /// it to this group's first line; otherwise it is scaled to zero. MeasureData must be set
        /// before this. Setting false leaves the archiving item as it is.
        /// </summary>
        public bool IsArchiving
        {
            get => _isArchiving;
            set
            {
                _isArchiving = value;
                if (_isArchiving)
                {
                    if (!String.IsNullOrEmpty(MeasureData.description))
                    {
                        m_ArchivingItem.transform.SetScaleOne();
                        m_ArchivingItem.GroupIndex = GroupIndex;
                        m_ArchivingItem.LineIndex = 0; // 需要传入第一条线的Index
                        
                    }
                    else
                    {
                        m_ArchivingItem.transform.SetScaleZero();
                    }
                }
            }
        }


        #region LIFECYCLE

        /// <summary>
        /// Subscribes to the prompt, camera, archiving and unit events. OnDestroy removes the same
        /// handlers, so the singletons stop calling into this object once it is destroyed.
        /// </summary>
        void Start()
        {
            m_DeleteItem.OnDeleteHandler += OnDeleteHandler;
            m_DeleteItem.OnCancelHandler += OnCancelHandler;

            AppMgr.Instance.OnCameraSetHandler += CameraSetHandler;
            AppMgr.Instance.OnCameraOperateHandler += CameraOperateHandler;

            m_ArchivingItem.OnArchivingSelectedHandler += ArchivingSelectedHandler;
            
            ToolBarController.Instance.MeasurementUnitCategoryChangeHandler += RefreshMeasureUnit;
        }

        void OnDestroy()
        {
            m_DeleteItem.OnDeleteHandler -= OnDeleteHandler;
            m_DeleteItem.OnCancelHandler -= OnCancelHandler;

            AppMgr.Instance.OnCameraSetHandler -= CameraSetHandler;
            AppMgr.Instance.OnCameraOperateHandler -= CameraOperateHandler;

            m_ArchivingItem.OnArchivingSelectedHandler -= ArchivingSelectedHandler;
            
            ToolBarController.Instance.MeasurementUnitCategoryChangeHandler -= RefreshMeasureUnit;
        }

        #endregion

        #region ARCHIVE

        /// <summary>
        /// Forwards the clicked archive label's group to the manager.
        /// </summary>
        private void ArchivingSelectedHandler(int groupIndex)
        {
            MeasurerMgr.ShowArchiving(groupIndex);
        }

        #endregion

        /// <summary>
        /// After a camera is set, a completed drawing's canvas positions are parked until the next
        /// camera operation recalculates them. While drawing, Update reprojects every frame
        /// instead.
        /// </summary>
        private void CameraSetHandler()
        {
            if (drawStatus == DrawStatus.Complete)
            {
                HidePointsOnCanvas();
            }
        }

        /// <summary>
        /// Reprojects a completed drawing whenever the camera is operated; the Drawing state is
        /// covered by Update.
        /// </summary>
        private void CameraOperateHandler()
        {
            if (drawStatus == DrawStatus.Complete)
            {
                RecalcPointsPos();
            }
        }

        /// <summary>
        /// Relabels every edge label and, in Area mode, the area label in the newly chosen unit.
        /// </summary>
        void RefreshMeasureUnit(MeasurementUnitCategory measurementUnitCategory)
        {
            foreach (var number in _numberItemDic)
            {
                number.Value.RefreshMeasureUnit(measurementUnitCategory);
            }

            if (MeasureType == MeasureType.Area && _polygonAreaNumberItem != null)
            {
                _polygonAreaNumberItem.RefreshMeasureUnit(measurementUnitCategory);
            }
        }


        /// <summary>
        /// Destroys every cloned item and clears all tables and counters, so the instance can start
        /// a new measurement. The delete prompt and archiving item are serialized children and are
        /// left in place.
        /// </summary>
        public void ResetItem()
        {
            _isOperating = false;
            drawStatus = DrawStatus.None;
            _drawStatus = DrawStatus.None;

            _pointIndex = 0;
            _lineIndex = 0;
            _lastPoint = Vector3.zero;
            GroupIndex = -1;

            _currentLineItem = null;
            // Unity's overloaded bool test skips references that are unassigned or already
            // destroyed.
            if (_polygonAreaNumberItem)
            {
                Destroy(_polygonAreaNumberItem.gameObject);
            }

            if (_currentPolygonItem)
            {
                Destroy(_currentPolygonItem.gameObject);
            }

            foreach (var item in _pointItemDic)
            {
                Destroy(item.Value.gameObject);
            }

            foreach (var item in _lineItemDic)
            {
                Destroy(item.Value.gameObject);
            }

            foreach (var item in _numberItemDic)
            {
                Destroy(item.Value.gameObject);
            }

            // Tables are cleared only after the loops, because changing a Dictionary during
            // foreach throws.
            _pointDic.Clear();
            _pointItemDic.Clear();
            _lineItemDic.Clear();
            _numberItemDic.Clear();

            _canvasPosDic.Clear();
            _waitingDrawPoints.Clear();
        }

        /// <summary>
        /// Removes one point marker and its cached positions, leaving any lines that use it.
        /// Returns false for a negative or unknown key.
        /// </summary>
        private bool DeletePoint(int index)
        {
            return ClearOnePoint(index);
        }

        #region DRAW

        // 屏幕点击绘制
        public void DrawPoint(Vector3 point)
        {
            // Click entry point; the point is already in world space. Nothing is drawn unless
            // ReadyDraw set Waiting first, because DrawExecutor has no case for None.
            CrosspointerController.Instance.CrosspointerToggleAnim();
            DrawExecutor(point);
        }

        // 右手系的点，需要转换为左手系的世界坐标
        // 绘制手动添加的点
        public void DrawRightHandPoints(List<float[]> points)
        {
            // Each float[] becomes a vector and is mapped through LCCObjectToWorldSpace. The set
            // is drawn only if every point faces the camera; otherwise it is parked in
            // _waitingDrawPoints and Update retries it each idle frame.
            if (points != null && points.Count > 0)
            {
                var worldPos = new List<Vector3>(points.Count);
                for (int i = 0, cnt = points.Count; i < cnt; i++)
                {
                    var position = LCCCtrlMgr.Instance.LCCObjectToWorldSpace(points[i].ToVector3());
                    worldPos.Add(position);
                }

                if (PointsVisible(worldPos))
                {
                    InternalDrawPoints(worldPos);
                }
                else
                {
                    Debugger.Log("some points are invisible, add points to waiting draw list");
                    // None keeps Update polling TryDrawWaitingPoints, and stops any
                    // mouse-following coroutine on its next frame.
                    drawStatus = DrawStatus.None;
                    _waitingDrawPoints.AddRange(worldPos);
                }
            }

            // Runs once after 0.05 s whether or not anything was drawn, copying whatever
            // _canvasPosDic holds at that moment into the items.
            Invoke(nameof(UpdateCanvasPos), 0.05f);
        }

        // 尝试绘制等待绘制点列表
        private void TryDrawWaitingPoints()
        {
            // An empty list fails PointsVisible, so calling this on every idle frame draws nothing
            // until points are queued. The list is cleared only after a successful draw.
            if (PointsVisible(_waitingDrawPoints))
            {
                InternalDrawPoints(_waitingDrawPoints);
                _waitingDrawPoints.Clear();
            }
        }

        /// <summary>
        /// Replays stored points through the same state steps as clicks, without the click events,
        /// then finishes at once so the trailing segment is trimmed or the polygon closed.
        /// </summary>
        private void InternalDrawPoints(List<Vector3> points)
        {
            // Waiting makes the first replayed point start a new drawing, as ReadyDraw does for
            // clicks.
            drawStatus = DrawStatus.Waiting;
            for (int i = 0, cnt = points.Count; i < cnt; i++)
            {
                var item = points[i];
                DrawFixedPointExecutor(item);
            }
    
            if (_isArchiving)
            {
                // Stored archived measurements show their archive label once drawn; IsArchiving
                // must already be true for this.
                m_ArchivingItem.gameObject.SetActive(true);
            }

            FinishDraw();
        }

        private void DrawExecutor(Vector3 point)
        {
            switch (MeasureType)
            {
                case MeasureType.Distance:
                    switch (drawStatus)
                    {
                        case DrawStatus.Waiting: // 等待用户点击第一个点
                            // For the first point there is no edge to close yet, so only its
                            // marker and the first dashed segment are made.
                            Debugger.Log($"绘制第一个点:{point}");
                            OnDrawStartHandler?.Invoke(GroupIndex);
                            OnPointSelectedHandler?.Invoke(_pointIndex, point);
                            _lastPoint = point; // 交予LateUpdate帧更新线段
                            drawStatus = DrawStatus.Drawing;

                            _pointDic.Add(_pointIndex, point);
                            GeneratePoint(_pointIndex, point);

                            // The segment's far end is given in UI coordinates from the current
                            // mouse position, and its end key is _pointIndex + 1.
                            GenerateLineItem(_pointIndex, _lineIndex, point, SingletonMono<UIMgr>.Instance.ScreenToUIPos(Input.mousePosition));
                            _pointIndex++;
                            _lineIndex++;

                            // Restarting by name keeps one mouse-following coroutine running;
                            // StopCoroutine with a name only stops coroutines that were started
                            // with a name.
                            StopCoroutine(nameof(MouseListenerCoroutine));
                            StartCoroutine(nameof(MouseListenerCoroutine));
                            break;
                        case DrawStatus.Drawing: // 用户此时已经点击第一个点，视为第二个点
                            // Turns the segment that was following the mouse into a solid edge.
                            _currentLineItem.isDash = false;

                            _pointDic.Add(_pointIndex, point);
                            // This runs before _pointIndex grows, so _pointIndex equals the
                            // current segment's end key and that end snaps onto the clicked point.
                            SyncCurrentPointPos(SingletonMono<UIMgr>.Instance.WorldToUIPos(point));

                            // Key _lineIndex - 1 is the segment just closed, so the label shares
                            // its line's key.
                            var numberItem = GenerateNumberItem(_lineIndex - 1, _currentLineItem.center);
                            _numberItemDic.Add(_lineIndex - 1, numberItem); // 子线段数字一旦生成，不再支持动态更新
                            numberItem.Number = Vector3.Distance(_lastPoint, point);
                            // Only labels from clicks become hoverable; hovering one opens the
                            // delete prompt for the line with the same key.
                            numberItem.Hoverable = true;
                            numberItem.OnHoverHandler += NumberItem_OnHoverHandler;

                            OnPointSelectedHandler?.Invoke(_pointIndex, point);
                            _lastPoint = point; // 交予LateUpdate帧更新线段
                            GeneratePoint(_pointIndex, point);
                            GenerateLineItem(_pointIndex, _lineIndex, point, SingletonMono<UIMgr>.Instance.ScreenToUIPos(Input.mousePosition));
                            _pointIndex++;
                            _lineIndex++;

                            StopCoroutine(nameof(MouseListenerCoroutine));
                            StartCoroutine(nameof(MouseListenerCoroutine));
                            break;
                        // Points arriving after FinishDraw are ignored until ResetItem and
                        // ReadyDraw.
                        case DrawStatus.Complete: //已经完成创建流程
                            break;
                    }

                    break;
                case MeasureType.Area:
                    switch (drawStatus)
                    {
                        case DrawStatus.Waiting: // 等待用户点击第一个点
                            Debugger.Log($"绘制第一个点:{point}");
                            OnDrawStartHandler?.Invoke(GroupIndex);
                            OnPointSelectedHandler?.Invoke(_pointIndex, point);
                            _lastPoint = point; // 交予LateUpdate帧更新线段
                            drawStatus = DrawStatus.Drawing;

                            _pointDic.Add(_pointIndex, point);
                            GeneratePoint(_pointIndex, point);
                            GenerateLineItem(_pointIndex, _lineIndex, point, SingletonMono<UIMgr>.Instance.ScreenToUIPos(Input.mousePosition));
                            _pointIndex++;
                            _lineIndex++;

                            StopCoroutine(nameof(MouseListenerCoroutine));
                            StartCoroutine(nameof(MouseListenerCoroutine));
                            break;
                        case DrawStatus.Drawing: // 绘制第二、多个点
                            // Second point: besides the edge, the polygon fill is created with
                            // vertices at points 0 and 1 and its third vertex at the mouse.
                            if (_pointDic.Count <= 1) // 用户此时已经点击第一个点
                            {
                                _pointDic.Add(_pointIndex, point);
                                SyncCurrentPointPos(SingletonMono<UIMgr>.Instance.WorldToUIPos(point));

                                var distanceItem = GenerateNumberItem(_lineIndex - 1, _currentLineItem.center);
                                _numberItemDic.Add(_lineIndex - 1, distanceItem);
                                distanceItem.Number = Vector3.Distance(_lastPoint, point);

                                OnPointSelectedHandler?.Invoke(_pointIndex, point);
                                _lastPoint = point; // 交予LateUpdate帧更新线段
                                GeneratePoint(_pointIndex, point);
                                GenerateLineItem(_pointIndex, _lineIndex, point, SingletonMono<UIMgr>.Instance.ScreenToUIPos(Input.mousePosition));
                                GeneratePolygonItem(SingletonMono<UIMgr>.Instance.ScreenToUIPos(Input.mousePosition));
                                _pointIndex++;
                                _lineIndex++;

                                StopCoroutine(nameof(MouseListenerCoroutine));
                                StartCoroutine(nameof(MouseListenerCoroutine));
                            }
                            else if (_pointDic.Count == 2) // 用户此时已经点击第二个点
                            {
                                // Third point: the first triangle is fixed and the area label is
                                // created, keyed by GroupIndex rather than by a line key.
                                _pointDic.Add(_pointIndex, point);
                                SyncCurrentPointPos(SingletonMono<UIMgr>.Instance.WorldToUIPos(point));

                                var distanceItem = GenerateNumberItem(_lineIndex - 1, _currentLineItem.center);
                                _numberItemDic.Add(_lineIndex - 1, distanceItem);
                                distanceItem.Number = Vector3.Distance(_lastPoint, point);

                                OnPointSelectedHandler?.Invoke(_pointIndex, point);
                                _lastPoint = point; // 交予LateUpdate帧更新线段
                                GeneratePoint(_pointIndex, point);
                                GenerateLineItem(_pointIndex, _lineIndex, point, SingletonMono<UIMgr>.Instance.ScreenToUIPos(Input.mousePosition));

                                _polygonAreaNumberItem = GenerateNumberItem(GroupIndex, _currentPolygonItem.center, MeasureType.Area);
                                _polygonAreaNumberItem.Hoverable = true;
                                _polygonAreaNumberItem.OnHoverHandler += NumberItem_OnHoverHandler;
                                // Area of the first three points only.
                                _polygonAreaNumberItem.Number = GeometryUtil.CalculateArea(new[] { _pointDic[0], _pointDic[1], _pointDic[2] });
                                _pointIndex++;
                                _lineIndex++;

                                // _pointIndex is now 3, so fill vertex 3 follows the mouse as a
                                // preview of the next corner.
                                _currentPolygonItem.SetPos(_pointIndex, SingletonMono<UIMgr>.Instance.ScreenToUIPos(Input.mousePosition));

                                StopCoroutine(nameof(MouseListenerCoroutine));
                                StartCoroutine(nameof(MouseListenerCoroutine));
                            }
                            else if (_pointDic.Count >= 3) // 用户此时已经点击第三个点 or more points
                            {
                                // The candidate polygon is all stored points in key order plus the
                                // click. With points 0..3 stored, pointsCnt is 5 and points[4] is
                                // the click.
                                var pointsCnt = _pointDic.Count + 1;
                                var points = new Vector3[pointsCnt];

                                for (int i = 0; i < pointsCnt - 1; i++)
                                {
                                    points[i] = _pointDic[i];
                                }

                                points[pointsCnt - 1] = point;
                                // A click is accepted only if IsHollow returns false and the
                                // points are coplanar within 0.2. On rejection only a log line is
                                // written, nothing is stored, and the dashed segment keeps
                                // following the mouse.
                                if (!GeometryUtil.IsHollow(points))
                                {
                                    if (GeometryUtil.PointsAreCoplanar(points, 0.2f))
                                    {
                                        _pointDic.Add(_pointIndex, point);
                                        SyncCurrentPointPos(SingletonMono<UIMgr>.Instance.WorldToUIPos(point));

                                        var distanceItem = GenerateNumberItem(_lineIndex - 1, _currentLineItem.center);
                                        _numberItemDic.Add(_lineIndex - 1, distanceItem);
                                        distanceItem.Number = Vector3.Distance(_lastPoint, point);

                                        OnPointSelectedHandler?.Invoke(_pointIndex, point);
                                        _lastPoint = point; // 交予LateUpdate帧更新线段
                                        GeneratePoint(_pointIndex, point);
                                        GenerateLineItem(_pointIndex, _lineIndex, point, SingletonMono<UIMgr>.Instance.ScreenToUIPos(Input.mousePosition));
                                        // The area is recomputed over all points, including the
                                        // new one.
                                        _polygonAreaNumberItem.Number = GeometryUtil.CalculateArea(points);
                                        _pointIndex++;
                                        _lineIndex++;
                                        _currentPolygonItem.SetPos(_pointIndex, SingletonMono<UIMgr>.Instance.ScreenToUIPos(Input.mousePosition));

                                        StopCoroutine(nameof(MouseListenerCoroutine));
                                        StartCoroutine(nameof(MouseListenerCoroutine));
                                    }
                                    else
                                    {
                                        Debugger.Log($"新增点:{point} 与原平面不共面");
                                    }
                                }
                                else
                                {
                                    Debugger.Log($"新增点:{point} 与原多边形不能形成凸多边形");
                                }
                            }

                            break;
                        case DrawStatus.Complete:
                            break;
                    }

                    break;
            }
        }


        /// <summary>
        /// Same steps as DrawExecutor for stored points, but with no events, no hoverable labels
        /// and no convexity or coplanarity check, so stored polygons are drawn exactly as given.
        /// </summary>
        private void DrawFixedPointExecutor(Vector3 point)
        {
            switch (MeasureType)
            {
                case MeasureType.Distance:
                    switch (drawStatus)
                    {
                        case DrawStatus.Waiting: // 等待用户点击第一个点
                            _lastPoint = point; // 交予LateUpdate帧更新线段
                            drawStatus = DrawStatus.Drawing;

                            _pointDic.Add(_pointIndex, point);
                            GeneratePoint(_pointIndex, point);

                            // The far end still starts at the mouse position; InternalDrawPoints
                            // calls FinishDraw right afterwards, which removes or replaces this
                            // trailing segment.
                            GenerateLineItem(_pointIndex, _lineIndex, point, SingletonMono<UIMgr>.Instance.ScreenToUIPos(Input.mousePosition));
                            _pointIndex++;
                            _lineIndex++;
                            break;
                        case DrawStatus.Drawing: // 用户此时已经点击第一个点，视为第二个点
                            _currentLineItem.isDash = false;

                            _pointDic.Add(_pointIndex, point);
                            SyncCurrentPointPos(SingletonMono<UIMgr>.Instance.WorldToUIPos(point));

                            var numberItem = GenerateNumberItem(_lineIndex - 1, _currentLineItem.center);
                            _numberItemDic.Add(_lineIndex - 1, numberItem); // 子线段数字一旦生成，不再支持动态更新
                            numberItem.Number = Vector3.Distance(_lastPoint, point);

                            _lastPoint = point; // 交予LateUpdate帧更新线段
                            GeneratePoint(_pointIndex, point);
                            GenerateLineItem(_pointIndex, _lineIndex, point, SingletonMono<UIMgr>.Instance.ScreenToUIPos(Input.mousePosition));
                            _pointIndex++;
                            _lineIndex++;
                            break;
                        case DrawStatus.Complete: //已经完成创建流程
                            break;
                    }

                    break;
                case MeasureType.Area:
                    switch (drawStatus)
                    {
                        case DrawStatus.Waiting: // 等待用户点击第一个点
                            _lastPoint = point; // 交予LateUpdate帧更新线段
                            drawStatus = DrawStatus.Drawing;

                            _pointDic.Add(_pointIndex, point);
                            GeneratePoint(_pointIndex, point);
                            GenerateLineItem(_pointIndex, _lineIndex, point, SingletonMono<UIMgr>.Instance.ScreenToUIPos(Input.mousePosition));
                            _pointIndex++;
                            _lineIndex++;
                            break;
                        case DrawStatus.Drawing: // 绘制第二、多个点
                            if (_pointDic.Count <= 1) // 用户此时已经点击第一个点
                            {
                                _pointDic.Add(_pointIndex, point);
                                SyncCurrentPointPos(SingletonMono<UIMgr>.Instance.WorldToUIPos(point));

                                var distanceItem = GenerateNumberItem(_lineIndex - 1, _currentLineItem.center);
                                _numberItemDic.Add(_lineIndex - 1, distanceItem);
                                distanceItem.Number = Vector3.Distance(_lastPoint, point);

                                _lastPoint = point; // 交予LateUpdate帧更新线段
                                GeneratePoint(_pointIndex, point);
                                GenerateLineItem(_pointIndex, _lineIndex, point, SingletonMono<UIMgr>.Instance.ScreenToUIPos(Input.mousePosition));
                                GeneratePolygonItem(SingletonMono<UIMgr>.Instance.ScreenToUIPos(Input.mousePosition));
                                _pointIndex++;
                                _lineIndex++;
                            }
                            else if (_pointDic.Count == 2) // 用户此时已经点击第二个点
                            {
                                _pointDic.Add(_pointIndex, point);
                                SyncCurrentPointPos(SingletonMono<UIMgr>.Instance.WorldToUIPos(point));

                                var distanceItem = GenerateNumberItem(_lineIndex - 1, _currentLineItem.center);
                                _numberItemDic.Add(_lineIndex - 1, distanceItem);
                                distanceItem.Number = Vector3.Distance(_lastPoint, point);

                                _lastPoint = point; // 交予LateUpdate帧更新线段
                                GeneratePoint(_pointIndex, point);
                                GenerateLineItem(_pointIndex, _lineIndex, point, SingletonMono<UIMgr>.Instance.ScreenToUIPos(Input.mousePosition));

                                _polygonAreaNumberItem = GenerateNumberItem(GroupIndex, _currentPolygonItem.center, MeasureType.Area);
                                _polygonAreaNumberItem.Number = GeometryUtil.CalculateArea(new[] { _pointDic[0], _pointDic[1], _pointDic[2] });
                                _pointIndex++;
                                _lineIndex++;

                                _currentPolygonItem.SetPos(_pointIndex, SingletonMono<UIMgr>.Instance.ScreenToUIPos(Input.mousePosition));
                            }
                            else if (_pointDic.Count >= 3) // 用户此时已经点击第三个点 or more points
                            {
                                var pointsCnt = _pointDic.Count + 1;
                                var points = new Vector3[pointsCnt];
                                for (int i = 0; i < pointsCnt - 1; i++)
                                {
                                    points[i] = _pointDic[i];
                                }

                                points[pointsCnt - 1] = point;

                                // Unlike the click path, the point is always added here.
                                _pointDic.Add(_pointIndex, point);
                                SyncCurrentPointPos(SingletonMono<UIMgr>.Instance.WorldToUIPos(point));

                                var distanceItem = GenerateNumberItem(_lineIndex - 1, _currentLineItem.center);
                                _numberItemDic.Add(_lineIndex - 1, distanceItem);
                                distanceItem.Number = Vector3.Distance(_lastPoint, point);

                                _lastPoint = point; // 交予LateUpdate帧更新线段
                                GeneratePoint(_pointIndex, point);
                                GenerateLineItem(_pointIndex, _lineIndex, point, SingletonMono<UIMgr>.Instance.ScreenToUIPos(Input.mousePosition));
                                _polygonAreaNumberItem.Number = GeometryUtil.CalculateArea(points);
                                _pointIndex++;
                                _lineIndex++;
                                _currentPolygonItem.SetPos(_pointIndex, SingletonMono<UIMgr>.Instance.ScreenToUIPos(Input.mousePosition));
                            }

                            break;
                        case DrawStatus.Complete:
                            break;
                    }

                    break;
            }
        }


        private void GeneratePoint(int index, Vector3 point)
        {
            // Negative keys, and keys that already have a marker, are ignored, so a repeated key
            // keeps its first marker.
            if (index < 0) return;
            if (!_pointItemDic.ContainsKey(index))
            {
                var newPoint = m_PointItemTemplate.gameObject.GenerateCopy<PointItem>(m_Root);
                newPoint.groupIndex = GroupIndex;
                newPoint.index = index;
                newPoint.worldPos = point;
                newPoint.SetPos(index, SingletonMono<UIMgr>.Instance.WorldToUIPos(point));
                _pointItemDic.Add(index, newPoint);
            }
        }

        private NumberItem GenerateNumberItem(int index, Vector3 center, MeasureType measureType = MeasureType.Distance)
        {
            // The index is a line key for edge labels and GroupIndex for the area label;
            // measureType is Distance unless the caller passes Area.
            var numberItem = m_NumberItemTemplate.gameObject.GenerateCopy<NumberItem>(m_Root);
            numberItem.MeasureType = measureType;
            numberItem.GroupIndex = GroupIndex;
            numberItem.Index = index;
            numberItem.Center = center;
            return numberItem;
        }

        private LineItem GenerateLineItem(int pointIndex, int lineIndex, Vector3 start, Vector3 end)
        {
            // Makes a dashed line, 0.3 wide, from point key pointIndex to pointIndex + 1. Start is
            // projected from world space, while end must already be a UI position. The line is
            // stored and becomes current only if Draw succeeds; otherwise null is returned.
            var item = m_LineItemTemplate.gameObject.GenerateCopy<LineItem>(m_Root);
            item.isDash = true;
            item.width = 0.3f;
            item.groupIndex = GroupIndex;
            item.index = lineIndex;
            item.startIndex = pointIndex;
            item.endIndex = pointIndex + 1;
            item.SetPos(item.startIndex, SingletonMono<UIMgr>.Instance.WorldToUIPos(start));
            item.SetPos(item.endIndex, end);

            if (IsArchiving)
            {
                // Only the line whose key matches the archiving item's LineIndex (set to 0 by
                // IsArchiving) moves the archive label.
                if (lineIndex == m_ArchivingItem.LineIndex)
                {
                    // 强绑定存档线的2/3坐标
                    item.TwoThirdPosUpdateHandler += OnLineItemTwoThirdPosUpdateHandler;
                }

                item.Color = m_ArchivingColor;
            }

            // Keeps the edge label centred on this line as the line moves.
            item.centerPosUpdateHandler += OnLineItemCenterPosUpdateHandler;

            if (item.Draw())
            {
                _lineItemDic.Add(lineIndex, item);
                _currentLineItem = item;
                return item;
            }

            return null;
        }

        private PolygonItem GeneratePolygonItem(Vector3 thirdPos)
        {
            // Needs _pointDic[0] and _pointDic[1] to be stored already; thirdPos is a UI position.
            // The fill becomes current only if Draw succeeds.
            var item = m_PolygonItemTemplate.gameObject.GenerateCopy<PolygonItem>(m_Root);
            // Placed first under m_Root so the lines and markers, which come later in the
            // hierarchy, are drawn over the fill.
            item.transform.SetAsFirstSibling();
            item.groupIndex = GroupIndex;

            item.centerPosUpdateHandler += OnPolygonItemCenterPosUpdateHandler;

            item.SetPos(0, SingletonMono<UIMgr>.Instance.WorldToUIPos(_pointDic[0]));
            item.SetPos(1, SingletonMono<UIMgr>.Instance.WorldToUIPos(_pointDic[1]));
            item.SetPos(2, thirdPos);
            if (item.Draw())
            {
                _currentPolygonItem = item;
                return item;
            }

            return null;
        }

        #endregion

        #region DELETE

        private void NumberItem_OnHoverHandler(int index, bool hover)
        {
            // Hovering an edge label selects the line with the same key; hovering the area label
            // selects the whole polygon. Leaving passes the same index to OnCancelHandler, whose
            // Area branch does not use it.
            if (hover)
            {
                switch (MeasureType)
                {
                    case MeasureType.Distance:
                        if (_lineItemDic.TryGetValue(index, out var line))
                        {
                            OnLineItemSelectedHandler(line);
                        }

                        break;
                    case MeasureType.Area:
                        OnPolygonItemSelectedHandler(_currentPolygonItem);
                        break;
                }
            }
            else
            {
                OnCancelHandler(index);
            }
        }

        private void OnLineItemSelectedHandler(LineItem lineItem)
        {
            // Does nothing for an archived measurement, while the manager is drawing, or in Area
            // mode. Otherwise the line is dashed as a highlight, its label is lifted, and the
            // prompt is placed at the line's centre carrying the line key to delete.
            if (IsArchiving) return;
            Debugger.Log($"select line item:{lineItem.index}--IsDrawing:{MeasurerMgr.IsDrawing}");
            if (MeasurerMgr.IsDrawing) return;
            if (MeasureType != MeasureType.Distance) return;
            lineItem.isDash = true;
            if (_numberItemDic.TryGetValue(lineItem.index, out var numberItem))
            {
                numberItem.SetHoverHeight();
                m_DeleteItem.HoverBoundsGroup = numberItem.HoverBoundsGroup;
            }

            var pos = lineItem.center;
            m_DeleteItem.Index = lineItem.index;
            m_DeleteItem.Center = pos;
            m_DeleteItem.TraceGeometry<LineItem>(lineItem);
            m_DeleteItem.gameObject.SetActive(true);

            _isOperating = true;
            OnGeometryItemOperationHandler?.Invoke(true);
        }

        private void OnCancelHandler(int index)
        {
            // Undoes the selection. Distance restores one line and its label by key; Area restores
            // every line and the area label. The prompt is hidden in both cases.
            switch (MeasureType)
            {
                case MeasureType.Distance:
                    if (_lineItemDic.TryGetValue(index, out var lineItem))
                    {
                        lineItem.isDash = false;
                        m_DeleteItem.UnTraceGeometry<LineItem>(lineItem);
                    }

                    if (_numberItemDic.TryGetValue(index, out var numberItem))
                    {
                        numberItem.SetNormalHeight();
                    }

                    break;
                case MeasureType.Area:
                    foreach (var line in _lineItemDic)
                    {
                        line.Value.isDash = false;
                    }

                    m_DeleteItem.UnTraceGeometry<PolygonItem>(_currentPolygonItem);
                    _polygonAreaNumberItem.SetNormalHeight();
                    break;
            }

            m_DeleteItem.gameObject.SetActive(false);


            _isOperating = false;
            OnGeometryItemOperationHandler?.Invoke(false);
        }

        private void OnDeleteHandler(int index)
        {
            // Distance removes the line with the prompt's key, its label and any endpoint no other
            // line uses; Area removes the whole polygon.
            m_DeleteItem.gameObject.SetActive(false);

            switch (MeasureType)
            {
                case MeasureType.Distance:
                    if (_lineItemDic.TryGetValue(index, out var lineItem))
                    {
                        m_DeleteItem.UnTraceGeometry<LineItem>(lineItem);
                    }

                    DeleteLine(index);
                    break;
                case MeasureType.Area:
                    // The prompt stops following the polygon. ClearPolygon then resets the whole
                    // item.
                    m_DeleteItem.UnTraceGeometry<PolygonItem>(_currentPolygonItem);
                    ClearPolygon();
                    break;
            }

            _isOperating = false;
            OnGeometryItemOperationHandler?.Invoke(false);
        }


        private void OnLineItemCenterPosUpdateHandler(LineItem lineItem, Vector3 pos)
        {
            // Edge labels share their line's key, so this lookup finds this line's label.
            if (_numberItemDic.TryGetValue(lineItem.index, out var number))
            {
                number.Center = pos;
            }
        }


        private void OnLineItemTwoThirdPosUpdateHandler(LineItem lineItem, Vector3 pos)
        {
            // Only the line bound to the archive label moves it, and only while archiving.
            if (IsArchiving)
            {
                if (m_ArchivingItem.LineIndex == lineItem.index)
                {
                    m_ArchivingItem.center = pos;
                }
            }
        }

        private void OnPolygonItemSelectedHandler(PolygonItem polygonItem)
        {
            // Same guards as line selection apart from the mode check. All edges are dashed to
            // highlight the polygon, and the prompt carries GroupIndex.
            if (IsArchiving) return;
            Debugger.Log($"select polygon item:{polygonItem.groupIndex}--{MeasurerMgr.IsDrawing}");
            if (MeasurerMgr.IsDrawing) return;
            foreach (var line in _lineItemDic)
            {
                line.Value.isDash = true;
            }

            _polygonAreaNumberItem.SetHoverHeight();
            m_DeleteItem.HoverBoundsGroup = _polygonAreaNumberItem.HoverBoundsGroup;

            var pos = polygonItem.center;
            m_DeleteItem.Index = polygonItem.groupIndex;
            m_DeleteItem.Center = pos;
            m_DeleteItem.TraceGeometry<PolygonItem>(polygonItem);
            m_DeleteItem.gameObject.SetActive(true);

            _isOperating = true;
            OnGeometryItemOperationHandler?.Invoke(true);
        }

        private void OnPolygonItemCenterPosUpdateHandler(PolygonItem polygonItem, Vector3 pos)
        {
            // Moves the area label to the fill's centre; an archive label sits 40 units lower, so
            // a centre of (100, 200, 0) puts it at (100, 160, 0).
            if (_polygonAreaNumberItem != null)
            {
                _polygonAreaNumberItem.Center = pos;
                if (IsArchiving)
                {
                    m_ArchivingItem.center = pos + new Vector3(0, -40f, 0);
                }
            }
        }

        #endregion

        private void SyncCurrentPointPos(Vector3 pos)
        {
            // pos is a UI position. Both callers rely on _pointIndex equalling the current
            // segment's end key, which holds because each new segment ends at the key the counter
            // moves to next.
            switch (MeasureType)
            {
                case MeasureType.Distance:
                    if (_currentLineItem == null) return;
                    _currentLineItem.SetPos(_pointIndex, pos);
                    _currentLineItem.Draw();
                    break;
                case MeasureType.Area:
                    _currentLineItem.SetPos(_pointIndex, pos);
                    _currentLineItem.Draw();

                    // Before the second point there is no fill yet, so only the segment moves.
                    if (_currentPolygonItem == null) return;
                    _currentPolygonItem.SetPos(_pointIndex, pos);
                    break;
            }
        }


        IEnumerator MouseListenerCoroutine()
        {
            // Runs once per frame while Drawing and ends itself on any other status, so
            // FinishDraw, QuitDraw and parking stored points all stop it.
            while (true)
            {
                if (drawStatus != DrawStatus.Drawing) yield break;
                MouseFollow(Input.mousePosition);
                yield return null;
            }
        }

        private void MouseFollow(Vector2 screenPos)
        {
            // Screen coordinates are converted to UI space first; both modes then follow the mouse
            // the same way.
            var pos = SingletonMono<UIMgr>.Instance.ScreenToUIPos(screenPos);
            switch (MeasureType)
            {
                case MeasureType.Distance:
                    SyncCurrentPointPos(pos);
                    break;
                case MeasureType.Area:
                    SyncCurrentPointPos(pos);
                    break;
            }
        }

        private void CheckPointsEmpty()
        {
            // Checks only the world point table, not the marker or line tables.
            if (_pointDic.Count == 0)
            {
                OnPointsEmptyHandler?.Invoke(GroupIndex);
            }
        }

        private bool ClearOnePoint(int index)
        {
            // Removes the marker, the world position and the canvas position for one key, then
            // checks for emptiness. Returns false for a negative or unknown key.
            Debugger.Log($"delete point item:{index}");
            if (index < 0) return false;
            if (_pointItemDic.TryGetValue(index, out var item))
            {
                Destroy(item.gameObject);
                _pointItemDic.Remove(index);
                _pointDic.Remove(index);
                _canvasPosDic.Remove(index);

                CheckPointsEmpty();
                return true;
            }

            return false;
        }

        private bool ClearOneLine(int index)
        {
            Debugger.Log($"delete line item:{index}");
            // The line leaves the table before its endpoints are checked, and its label and object
            // are then destroyed. A negative or unknown key returns false with no change.
            if (index >= 0 && _lineItemDic.TryGetValue(index, out var item))
            {
                _lineItemDic.Remove(index);

                CheckUselessPoint(item);

                if (_numberItemDic.TryGetValue(index, out var numberItem))
                {
                    Destroy(numberItem.gameObject);
                }

                _numberItemDic.Remove(index);
                Destroy(item.gameObject);
                return true;
            }

            return false;
        }

        private bool ClearPolygon()
        {
            // Reports the group as empty and then resets everything through QuitDraw; always
            // returns true.
            Debugger.Log($"delete polygon item:{GroupIndex}");
            OnPointsEmptyHandler?.Invoke(GroupIndex);
            QuitDraw();
            return true;
        }

        private void CheckUselessPoint(LineItem lineItem)
        {
            var isStartShared = false;
            var isEndShared = false;
            foreach (var otherLineItem in _lineItemDic)
            {
                if (otherLineItem.Value == lineItem) continue;
                // A shared endpoint survives, and only the endpoints no one else uses are removed.
                if (otherLineItem.Value.startIndex == lineItem.startIndex || otherLineItem.Value.endIndex == lineItem.startIndex)
                {
                    isStartShared = true;
                }

                if (otherLineItem.Value.startIndex == lineItem.endIndex || otherLineItem.Value.endIndex == lineItem.endIndex)
                {
                    isEndShared = true;
                }
            }

            if (!isStartShared)
            {
                ClearOnePoint(lineItem.startIndex);
            }

            if (!isEndShared)
            {
                ClearOnePoint(lineItem.endIndex);
            }
        }

        public void ReadyDraw()
        {
            // Arms the next point as the first one; DrawPoint has no effect until this is called.
            drawStatus = DrawStatus.Waiting;
        }

        public void FinishDraw()
        {
            // Does nothing once Complete. Otherwise it stops mouse following and cleans up the
            // trailing dashed segment, which at this point is _currentLineItem.
            if (drawStatus == DrawStatus.Complete) return;
            StopCoroutine(nameof(MouseListenerCoroutine));
            drawStatus = DrawStatus.Complete;

            // No segment means no point was accepted, so only the empty check remains.
            if (_currentLineItem == null)
            {
                CheckPointsEmpty();
                return;
            }

            int index;
            switch (MeasureType)
            {
                case MeasureType.Distance:
                    index = _currentLineItem.index;
                    ClearOneLine(index);
                    if (index == 0)
                    {
                        ClearOnePoint(0);
                    }

                    break;
                case MeasureType.Area:
                    // Fewer than three points cannot close a polygon; only the world table is
                    // cleared here, and the empty event is raised.
                    if (_pointDic.Count < 3)
                    {
                        _pointDic.Clear();
                        CheckPointsEmpty();
                        return;
                    }

                    _currentPolygonItem.finished = true;

                    var lastIndex = _currentLineItem.startIndex;
                    var firstIndex = 0;
                    var lineIndex = _currentLineItem.index; // 线段下标不能复用，否则会因手抖交叉线段产生问题
                    var firstPoint = _pointDic[firstIndex];

                    ClearOneLine(_currentLineItem.index);
                    var lastLineItem = GenerateLineItem(lastIndex, lineIndex, _lastPoint, SingletonMono<UIMgr>.Instance.ScreenToUIPos(Input.mousePosition));
                    // Retargeting the end key from lastIndex + 1 to 0 makes UpdateCanvasPos move
                    // this end together with point 0.
                    lastLineItem.endIndex = firstIndex;
                    lastLineItem.SetPos(lastIndex, SingletonMono<UIMgr>.Instance.WorldToUIPos(_lastPoint));
                    lastLineItem.SetPos(firstIndex, SingletonMono<UIMgr>.Instance.WorldToUIPos(firstPoint));
                    lastLineItem.Draw();

                    var numberItem = GenerateNumberItem(lineIndex, lastLineItem.center);
                    _numberItemDic.Add(lineIndex, numberItem);
                    numberItem.Number = Vector3.Distance(_lastPoint, firstPoint);

                    // draw result
                    foreach (var keyValue in _lineItemDic)
                    {
                        // This includes the closing edge, which GenerateLineItem created dashed.
                        keyValue.Value.isDash = false;
                    }

                    break;
            }
        }

        public void QuitDraw()
        {
            // Abandons any drawing and returns the item to idle, so Update resumes polling the
            // waiting list.
            drawStatus = DrawStatus.None;
            ResetItem();
        }

        #region ARCHIVE

        public bool DeleteLine(int index)
        {
            // Public path for removing one line, its label and its unshared endpoints.
            return ClearOneLine(index);
        }

        #endregion

        #region CANVAS POS

        private void Update()
        {
            // Idle items retry parked stored points each frame, and drawing items reproject each
            // frame so the camera can move mid-draw. Complete items rely on the camera events, and
            // Waiting does nothing here.
            if (drawStatus == DrawStatus.None)
            {
                TryDrawWaitingPoints();
            }
            else if (drawStatus == DrawStatus.Drawing)
            {
                RecalcPointsPos();
            }
        }

        private void HidePointsOnCanvas()
        {
            // Parks every point's canvas position at (-Screen.width, 0, 0), for example (-1920, 0,
            // 0) on a 1920-pixel-wide screen, and applies it; the next RecalcPointsPos replaces
            // these values.
            foreach (var point in _pointDic)
            {
                _canvasPosDic[point.Key] = Vector3.left * Screen.width;
            }

            UpdateCanvasPos();
        }

        private void RecalcPointsPos()
        {
            // Refreshes the cache first, then applies it to the items.
            RecalcPointsPosOnCanvas();
            UpdateCanvasPos();
        }

        private void RecalcPointsPosOnCanvas()
        {
            // If at least one point is inside the frustum, the root is shown and points under 90
            // degrees from the camera are reprojected; points at 90 degrees or more keep their
            // last canvas position. If no point is inside, the root is hidden and no cached
            // position changes.
            var planes = GeometryUtility.CalculateFrustumPlanes(AppMgr.Instance.MainCamera);
            if (IsPointsInFrustum(_pointDic.GetValues(), planes))
            {
                if (!m_Root.gameObject.activeInHierarchy)
                {
                    m_Root.gameObject.SetActive(true);
                }

                foreach (var point in _pointDic)
                {
                    if (AppMgr.Instance.CalcIncludedAngleWithCamera(point.Value) >= 90) continue;
                    var pos = SingletonMono<UIMgr>.Instance.WorldToUIPos(point.Value);
                    _canvasPosDic[point.Key] = pos;
                }
            }
            else
            {
                if (m_Root.gameObject.activeInHierarchy)
                {
                    m_Root.gameObject.SetActive(false);
                }
            }
        }

        private void UpdateCanvasPos()
        {
            // Copies cached positions into the markers, into each line end by point key and into
            // the fill vertices by point key, then redraws. Keys missing from the cache leave that
            // end where it is, so the dashed segment's mouse end and the fill's preview vertex are
            // left alone.
            foreach (var point in _pointItemDic)
            {
                if (_canvasPosDic.TryGetValue(point.Key, out var pos))
                {
                    point.Value.SetPos(point.Key, pos);
                }
            }

            foreach (var item in _lineItemDic)
            {
                if (_canvasPosDic.TryGetValue(item.Value.startIndex, out var startPos))
                {
                    item.Value.SetPos(item.Value.startIndex, startPos);
                }

                if (_canvasPosDic.TryGetValue(item.Value.endIndex, out var endPos))
                {
                    item.Value.SetPos(item.Value.endIndex, endPos);
                }

                item.Value.Draw();
            }

            if (_currentPolygonItem != null)
            {
                foreach (var point in _canvasPosDic)
                {
                    _currentPolygonItem.SetPos(point.Key, point.Value);
                }

                _currentPolygonItem.Draw();
            }
        }

        #region VISIBLE

        // 所有点可见才认为点集合可见
        private bool PointsVisible(List<Vector3> points)
        {
            // A set counts as visible only if every point is under 90 degrees from the camera by
            // CalcIncludedAngleWithCamera; a null or empty list gives false.
            if (points != null && points.Count > 0)
            {
                for (int i = 0, cnt = points.Count; i < cnt; i++)
                {
                    var point = points[i];
                    if (AppMgr.Instance.CalcIncludedAngleWithCamera(point) >= 90f)
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        private bool IsPointsInFrustum(List<Vector3> points, Plane[] planes)
        {
            // True if any point is inside the frustum. An empty list gives false, which makes
            // RecalcPointsPosOnCanvas hide the root.
            var isPointsInFrustum = false;
            for (int i = 0, cnt = points.Count; i < cnt; i++)
            {
                isPointsInFrustum |= IsPointInFrustum(points[i], planes);
            }

            return isPointsInFrustum;
        }

        private bool IsPointInFrustum(Vector3 point, Plane[] planes)
        {
            // Unity's frustum planes face inward, so a point is inside only when it is on the
            // positive side of all six.
            for (int i = 0, cnt = planes.Length; i < cnt; i++)
            {
                if (!planes[i].GetSide(point)) return false;
            }

            return true;
        }

        #endregion

        #endregion

        /// <summary>
        /// None ignores clicks and retries parked points. Waiting lets the next point start a
        /// drawing. Drawing makes the segment follow the mouse and reprojects every frame. Complete
        /// ignores further points and leaves reprojection to the camera events.
        /// </summary>
        private enum DrawStatus
        {
            None = 0,
            Waiting = 1,
            Drawing = 2,
            Complete = 3,
        }
    }
}
