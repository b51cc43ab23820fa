using System.Collections.Generic;
using DordaTra.Common.Utils;
using DordaTra.LCC.App;
using DordaTra.LCC.Model;
using DordaTra.LCC.UI.Controller;
using DordaTra.LCC.UI.View;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace DordaTra.LCC.Tests
{
    public class MeasurerTests : SceneTest
    {
        private MeasurerMgr _mgr;

        private MeasurerMgr OpenMgr()
        {
            _mgr = MeasurerMgr.OpenView();
            EngineHost.Frame();
            return _mgr;
        }

        private MeasurerItem Measure(MeasureType measureType, params Vector3[] points)
        {
            MeasurerItem item = (_mgr ?? OpenMgr()).StartMeasure(measureType);
            foreach (Vector3 point in points)
            {
                Input.mousePosition = AppMgr.Instance.MainCamera.WorldToScreenPoint(point);
                item.DrawPoint(point);
            }

            EngineHost.Frame();
            return item;
        }

        private static Transform Root(MeasurerItem item) => Field<Transform>(item, "m_Root");

        private static List<T> Under<T>(MeasurerItem item) => Children<T>(Root(item));

        private static List<string> Labels(MeasurerItem item) => Under<NumberItem>(item).ConvertAll(number => Field<TextMeshProUGUI>(number, "m_NumberTMP").text);

        private static List<bool> Dashes(MeasurerItem item) => Under<LineItem>(item).ConvertAll(line => Field<Image>(line, "m_DashImg").gameObject.activeSelf);

        private static List<string> Sorted(List<string> labels)
        {
            labels.Sort(System.StringComparer.Ordinal);
            return labels;
        }

        private static DeleteItem Prompt(MeasurerItem item) => Field<DeleteItem>(item, "m_DeleteItem");

        private static void Hover(NumberItem number, bool enter)
        {
            GameObject bounds = Field<HoverBounds>(number, "m_HoverBounds").gameObject;
            if (enter)
                EngineHost.PointerEnter(bounds);
            else
                EngineHost.PointerExit(bounds);
            EngineHost.Frame();
        }

        private static readonly Vector3 A = new Vector3(-1, 0, 5), B = new Vector3(1, 0, 5), C = new Vector3(1, 1, 5), D = new Vector3(-1, 1, 5);

        [Fact]
        public void DistanceAddsPointsAndLabelledSegmentsAndFinishDropsTheFollower()
        {
            MeasurerItem item = Measure(MeasureType.Distance, A, B, C);
            Assert.Equal(3, Under<PointItem>(item).Count);
            Assert.Equal(new[] { false, false, true }, Dashes(item));
            Assert.Equal(new[] { "2.00m", "1.00m" }, Labels(item));

            Input.mousePosition = new Vector3(1060, 640, 0);
            EngineHost.Frame();
            LineItem follower = Under<LineItem>(item)[2];
            Assert.Equal((UIMgr.Instance.WorldToUIPos(C) + new Vector3(100, 100, 0)) / 2, follower.center);

            item.FinishDraw();
            Assert.Equal(new[] { false, false }, Dashes(item));
            Assert.Equal(3, Under<PointItem>(item).Count);

            MeasurerItem lone = Measure(MeasureType.Distance, A);
            lone.FinishDraw();
            Assert.True(lone == null);
        }

        [Fact]
        public void AreaRefusesConcaveOrOffPlanePointsAndFinishClosesTheOutline()
        {
            MeasurerItem item = Measure(MeasureType.Area, A, B, C);
            Assert.Contains("1.00m²", Labels(item));
            item.DrawPoint(new Vector3(0, 0.2f, 5));
            item.DrawPoint(new Vector3(-1, 1, 5.5f));
            Assert.Equal(3, Under<PointItem>(item).Count);

            item.DrawPoint(D);
            Assert.Contains("2.00m²", Labels(item));
            item.FinishDraw();
            Assert.Equal(new[] { false, false, false, false }, Dashes(item));
            Vector3 center = (UIMgr.Instance.WorldToUIPos(A) + UIMgr.Instance.WorldToUIPos(B) + UIMgr.Instance.WorldToUIPos(C) + UIMgr.Instance.WorldToUIPos(D)) / 4;
            Assert.True(Vector3.Distance(center, Under<NumberItem>(item).Find(number => number.MeasureType == MeasureType.Area).transform.localPosition) < 0.01f);
            Assert.Equal(new[] { "1.00m", "1.00m", "2.00m", "2.00m", "2.00m²" }, Sorted(Labels(item)));

            MeasurerItem two = Measure(MeasureType.Area, A, B);
            two.FinishDraw();
            Assert.True(two == null);
        }

        [Fact]
        public void SavedMeasurementsAreDrawnWithTheirBadgeOnceTheyFaceTheCamera()
        {
            WriteFile("measure.json", "[{\"measureType\": \"Distance\", \"description\": \"Door\", \"points\": [[-1, 5, 0], [1, 5, 2]]}, " +
                                      "{\"measureType\": \"Area\", \"points\": [[-1, 5, 0], [1, 5, 0], [1, 5, 1]]}, " +
                                      "{\"measureType\": \"Distance\", \"points\": [[-1, -5, 0], [1, -5, 0]]}, " +
                                      "{\"measureType\": \"Distance\", \"points\": [[-1, -6, 0], [1, -6, 0]]}]");
            OpenMgr();
            EngineHost.Frame();
            List<MeasurerItem> items = Children<MeasurerItem>(_mgr.transform);

            Assert.Equal(new[] { new Vector3(-1, 0, 5), new Vector3(1, 2, 5) }, Under<PointItem>(items[0]).ConvertAll(point => point.worldPos));
            ArchivingItem badge = Field<ArchivingItem>(items[0], "m_ArchivingItem");
            Assert.True(badge.gameObject.activeSelf && badge.transform.localScale == Vector3.one);
            EngineHost.PointerEnter(badge.gameObject);
            Assert.Equal(Vector3.one * 1.2f, badge.transform.localScale);
            EngineHost.PointerExit(badge.gameObject);
            Click(badge, "m_ArchivingBtn");
            Assert.True(Field<RectTransform>(_mgr, "m_ArchivingRoot").gameObject.activeSelf);
            Assert.Equal("Door", Field<TextMeshProUGUI>(_mgr, "m_ArchivingTMP").text);

            Assert.Equal(Vector3.zero, Field<ArchivingItem>(items[1], "m_ArchivingItem").transform.localScale);
            Assert.Empty(Under<PointItem>(items[2]));

            // Quitting drops the waiting points: neither a waiting nor a drawn one comes back.
            items[3].QuitDraw();
            Camera.rotation = Quaternion.Euler(0, 180, 0);
            EngineHost.Frame();
            Assert.Equal(2, Under<PointItem>(items[2]).Count);
            Assert.Empty(Under<PointItem>(items[3]));
            items[2].QuitDraw();
            EngineHost.Frame();
            Assert.Empty(Under<PointItem>(items[2]));
        }

        [Fact]
        public void DeletePromptRemovesASegmentOrTheWholeArea()
        {
            MeasurerItem item = Measure(MeasureType.Distance, A, B, C, D);
            item.FinishDraw();
            EngineHost.Frame();
            List<NumberItem> numbers = Under<NumberItem>(item);

            Hover(numbers[2], true);
            Assert.True(Prompt(item).gameObject.activeSelf);
            LineItem third = Under<LineItem>(item)[2];
            Assert.Equal(third.center + new Vector3(0, -65, 0), Field<Button>(Prompt(item), "m_DeleteBtn").transform.localPosition);
            Hover(numbers[2], false);
            Assert.False(Prompt(item).gameObject.activeSelf);

            Hover(numbers[1], true);
            Click(Prompt(item), "m_CancelBtn");
            Assert.False(Prompt(item).gameObject.activeSelf);
            Assert.Equal(3, Under<LineItem>(item).Count);

            Hover(numbers[2], true);
            EngineHost.PointerEnter(Field<Button>(Prompt(item), "m_DeleteBtn").gameObject);
            Hover(numbers[2], false);
            Assert.True(Prompt(item).gameObject.activeSelf);
            Click(Prompt(item), "m_DeleteBtn");
            Assert.Equal(new[] { "2.00m", "1.00m" }, Labels(item));
            Assert.Equal(new[] { 0, 1, 2 }, Under<PointItem>(item).ConvertAll(point => point.index));

            Hover(Under<NumberItem>(item)[0], true);
            Click(Prompt(item), "m_DeleteBtn");
            Assert.Equal(new[] { 1, 2 }, Under<PointItem>(item).ConvertAll(point => point.index));

            MeasurerItem area = Measure(MeasureType.Area, A, B, C, D);
            area.FinishDraw();
            EngineHost.Frame();
            Hover(Under<NumberItem>(area).Find(number => number.MeasureType == MeasureType.Area), true);
            Assert.Equal(new[] { true, true, true, true }, Dashes(area));
            Click(Prompt(area), "m_DeleteBtn");
            Assert.True(area == null);
        }

        [Fact]
        public void ChangingTheUnitRewritesEveryLabel()
        {
            MeasurerItem item = Measure(MeasureType.Area, A, B, C);
            item.FinishDraw();

            ToolBarController.Instance.MeasurementUnitCategory = MeasurementUnitCategory.Imperial;

            Assert.Equal(new[] { "10.76ft²", "3.28ft", "6.56ft", "7.34ft" }, Sorted(Labels(item)));
        }

        [Fact]
        public void ASetCameraParksThePointsUntilTheNextOperation()
        {
            MeasurerItem item = Measure(MeasureType.Distance, A, B);
            item.FinishDraw();
            EngineHost.Frame();
            PointItem point = Under<PointItem>(item)[0];

            AppMgr.Instance.SetCameraTransform(new Vector3(0, 0, -1), Quaternion.identity);
            EngineHost.Run(0.2f);
            Assert.Equal(Vector3.left * Screen.width, point.transform.localPosition);

            Camera.position = new Vector3(0, 0, -2);
            EngineHost.Frame();
            Assert.Equal(UIMgr.Instance.WorldToUIPos(A), point.transform.localPosition);

            Camera.rotation = Quaternion.Euler(0, 90, 0);
            EngineHost.Frame();
            Assert.False(Root(item).gameObject.activeSelf);
        }

        [Fact]
        public void QuitLeavesNothingOfTheMeasurement()
        {
            MeasurerItem item = Measure(MeasureType.Area, A, B, C, D);

            item.QuitDraw();

            var left = new List<string>();
            for (int i = 0; i < Root(item).childCount; i++)
                left.Add(Root(item).GetChild(i).gameObject.name);
            Assert.Equal(new[] { "Templates", "DeleteItem", "ArchivingItem" }, left);
        }

        [Fact]
        public void GeometryRules()
        {
            Vector3[] square = { new Vector3(0, 0, 0), new Vector3(2, 0, 0), new Vector3(2, 0, 2), new Vector3(0, 0, 2) };
            Assert.Equal(4, GeometryUtil.CalculateArea(square), 4);
            Assert.Equal(2, GeometryUtil.CalculateArea(new[] { square[0], square[1], square[2] }), 4);
            Assert.False(GeometryUtil.IsHollow(square));
            Assert.True(GeometryUtil.IsHollow(new[] { square[0], square[1], new Vector3(1, 0, 0.5f), square[3] }));
            Assert.True(GeometryUtil.IsHollow(new[] { square[0], square[2], square[1], square[3] }));
            Assert.True(GeometryUtil.PointsAreCoplanar(new[] { square[0], square[1], square[2], new Vector3(0, 0.19f, 2) }, 0.2f));
            Assert.False(GeometryUtil.PointsAreCoplanar(new[] { square[0], square[1], square[2], new Vector3(0, 0.21f, 2) }, 0.2f));
        }
    }
}
