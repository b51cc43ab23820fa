using DordaTra.LCC.App;
using DordaTra.LCC.UI.View;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace DordaTra.LCC.Tests
{
    public class MarkViewTests : SceneTest
    {
        private MarkView _view;

        private MarkView Open(string marks)
        {
            WriteFile("mark.json", "{\"marks\": [" + marks + "]}");
            _view = MarkView.OpenView();
            _view.ShowViewModel(true);
            EngineHost.Frame();
            return _view;
        }

        private System.Collections.Generic.List<MarkItem> Items => Children<MarkItem>(Field<RectTransform>(_view, "m_MarkItemViewRoot"));

        private System.Collections.Generic.List<MarkPointItem> Markers => Children<MarkPointItem>(Field<RectTransform>(_view, "m_MarkPointRoot"));

        private bool Shows(string field) => Field<Component>(_view, field).gameObject.activeSelf;

        private string Text(string field) => Field<TextMeshProUGUI>(_view, field).text;

        /// <summary>
        /// The list starts folded, and a folded list's items never start, so it is unfolded first.
        /// </summary>
        private void Pick(int item)
        {
            if (!Shows("m_RightRoot"))
                Click(_view, "m_UnfoldBtn");
            Field<Button>(Items[item], "m_Button").onClick.Invoke();
            EngineHost.Frame();
        }

        [Fact]
        public void OpeningListsEveryMarkAndSkipsAMarkWithoutPosition()
        {
            Open("{\"id\": 1, \"title\": \"A\", \"markPosition\": [0, 5, 0]}, {\"id\": 2, \"title\": \"B\"}, {\"id\": 3, \"title\": \"C\", \"markPosition\": [1, 5, 0]}");

            Assert.Equal(new[] { "A", "B", "C" }, Items.ConvertAll(item => Field<TextMeshProUGUI>(item, "m_TitleTMP").text));
            Assert.Equal(new[] { true, true, false }, Items.ConvertAll(item => Field<RectTransform>(item, "m_LineRoot").gameObject.activeSelf));
            Assert.Equal(new[] { 1, 3 }, Markers.ConvertAll(marker => marker.markData.id));
            Assert.Contains("generate mark point 2 fail!", Log);

            _view.ShowViewModel(false);
            Assert.Empty(Items);
            Assert.Empty(Markers);
        }

        [Fact]
        public void PickingANoteShowsItsDetailAndTakesTheCameraToItsView()
        {
            WritePng("wide.png", 1852, 545);
            Open("{\"id\": 1, \"title\": \"Hall\", \"description\": \"Seen from the door\", \"link\": \"https://example.com\", \"markPosition\": [0, 5, 0], " +
                 "\"viewPosition\": [1, 2, 3], \"viewEuler\": [10, 0, 30], \"viewRotation\": [0, 0, 0.7071068, 0.7071068], \"medias\": [{\"mediaType\": \"image\", \"path\": \"wide.png\"}]}, " +
                 "{\"id\": 2, \"title\": \"Other\", \"markPosition\": [1, 5, 0], \"viewPosition\": [0, 0, 0]}");
            Items[1].selected = true;

            Pick(0);

            Assert.True(Shows("m_ViewPanelRoot") && Shows("m_ContentRoot") && Shows("m_ImgRoot") && Shows("m_LinkRoot"));
            Assert.False(Shows("m_VideoPlayerRoot"));
            Assert.Equal("Hall", Text("m_TitleTMP"));
            Assert.Equal("Seen from the door", Text("m_DescriptionTMP"));
            Assert.Equal(new Vector2(926, 272.5f), Field<RawImage>(_view, "m_ViewMainImg").rectTransform.sizeDelta);
            Assert.Equal("https://example.com", Text("m_LinkTMP"));
            Assert.True(Items[0].selected);
            Assert.False(Items[1].selected);
            Assert.Equal(new Vector3(1, 3, 2), Camera.position);
            Assert.True(Quaternion.Euler(10, 30, 0) == Camera.rotation);
        }

        [Fact]
        public void PickingANoteHidesWhatTheMarkLacks()
        {
            WritePng("tall.png", 100, 1090);
            Open("{\"id\": 1, \"markPosition\": [0, 5, 0], \"viewPosition\": [0, 0, 0], \"viewRotation\": [0, 0, 0, 1]}, " +
                 "{\"id\": 2, \"title\": \"T\", \"link\": \"https://example.com\", \"linkTitle\": \"Archive\", \"markPosition\": [0, 5, 0], \"viewPosition\": [0, 0, 0], " +
                 "\"viewRotation\": [0, 0, 0, 1], \"medias\": [{\"mediaType\": \"image\", \"path\": \"tall.png\"}]}, " +
                 "{\"id\": 3, \"title\": \"V\", \"markPosition\": [0, 5, 0], \"viewPosition\": [0, 0, 0], \"viewRotation\": [0, 0, 0, 1], \"medias\": [{\"mediaType\": \"video\", \"path\": \"v.mp4\"}]}");

            Pick(0);
            Assert.False(Shows("m_ContentRoot") || Shows("m_ImgRoot") || Shows("m_VideoPlayerRoot") || Shows("m_LinkRoot"));

            Pick(1);
            Assert.Equal(new Vector2(50, 545), Field<RawImage>(_view, "m_ViewMainImg").rectTransform.sizeDelta);
            Assert.Equal("Archive", Text("m_LinkTMP"));

            Pick(2);
            Assert.True(Shows("m_VideoPlayerRoot") && !Shows("m_ImgRoot"));
            VideoPlayer player = Field<VideoPlayer>(_view, "m_VideoPlayer");
            Assert.True(player.isPlaying);
            Assert.Equal(_baseDir + "/v.mp4", player.url);

            // Picking an image or a bare note stops the video that was playing.
            Pick(1);
            Assert.False(player.isPlaying);
            Pick(2);
            Pick(0);
            Assert.False(player.isPlaying);
        }

        [Fact]
        public void ThePivotModePutsTheCameraBehindTheViewFacingTheMark()
        {
            // The view turns a quarter about the scene's Z (up), from looking along +Y to looking
            // along -X, which is the engine's -X too.
            Open("{\"id\": 1, \"markPosition\": [-9, 0, 0], \"viewPosition\": [-4, 0, 0], \"viewRotation\": [0, 0, 0.7071068, 0.7071068]}");
            AppMgr.Instance.PerspectiveType = PerspectiveType.PivotMode;

            Pick(0);

            Assert.Equal(new Vector3(-4 + AppMgr.Instance.OrbitRadius, 0, 0), Camera.position);
            Assert.Equal(Vector3.left, Camera.forward);
            Assert.True(AppMgr.Instance.CalcIncludedAngleWithCamera(new Vector3(-9, 0, 0)) < 1);
        }

        [Fact]
        public void PickingAMarkerSelectsItsNoteAndOpensItsDetail()
        {
            Open("{\"id\": 1, \"title\": \"A\", \"markPosition\": [0, 5, 0], \"viewPosition\": [0, 0, 0], \"viewEuler\": [0, 0, 0]}, " +
                 "{\"id\": 2, \"title\": \"B\", \"markPosition\": [1, 5, 0], \"viewPosition\": [2, 0, 0], \"viewEuler\": [0, 0, 0]}");

            Field<Button>(Markers[1], "m_Button").onClick.Invoke();

            Assert.Equal(new[] { false, true }, Items.ConvertAll(item => item.selected));
            Assert.True(Shows("m_ViewPanelRoot"));
            Assert.Equal("B", Text("m_TitleTMP"));
            Assert.Equal(new Vector3(2, 0, 0), Camera.position);
        }

        [Fact]
        public void MarkersFollowTheCameraAndVanishBehindIt()
        {
            Open("{\"id\": 1, \"markPosition\": [0, 5, 0]}");
            MarkPointItem marker = Markers[0];

            Camera.position = new Vector3(1, 0, 0);
            EngineHost.Frame();
            Assert.Equal(UIMgr.Instance.WorldToUIPos(new Vector3(0, 0, 5)), marker.transform.localPosition);
            Assert.True(marker.transform.localPosition.x < 0);

            Camera.rotation = Quaternion.Euler(0, 180, 0);
            EngineHost.Frame();
            Assert.Equal(Vector3.zero, marker.transform.localScale);

            Camera.rotation = Quaternion.identity;
            EngineHost.Frame();
            Assert.Equal(Vector3.one, marker.transform.localScale);
        }

        [Fact]
        public void FoldBackPlayPauseAndLink()
        {
            Open("{\"id\": 1, \"link\": \"https://example.com/a\", \"markPosition\": [0, 5, 0], \"viewPosition\": [0, 0, 0], \"viewEuler\": [0, 0, 0], " +
                 "\"medias\": [{\"mediaType\": \"video\", \"path\": \"v.mp4\"}]}");
            Assert.False(Shows("m_RightRoot"));
            Click(_view, "m_UnfoldBtn");
            Assert.True(Shows("m_RightRoot") && !Shows("m_UnfoldRoot"));
            Click(_view, "m_FoldoutBtn");
            Assert.True(!Shows("m_RightRoot") && Shows("m_UnfoldRoot"));

            VideoPlayer player = Field<VideoPlayer>(_view, "m_VideoPlayer");
            Pick(0);
            EngineHost.Run(0.5f);
            Click(_view, "m_PauseBtn");
            double pausedAt = player.time;
            Assert.True(player.isPaused && pausedAt > 0.4 && Shows("m_PlayBtn") && !Shows("m_PauseBtn"));
            EngineHost.Run(0.5f);
            Field<Button>(_view, "m_PlayBtn").onClick.Invoke();
            Assert.True(player.isPlaying && player.time == pausedAt && Shows("m_PauseBtn"));

            Click(_view, "m_LinkBtn");
            Assert.True(player.isPaused);
            Assert.Contains("OpenURL: https://example.com/a", Log);

            Click(_view, "m_ViewBackBtn");
            Assert.False(player.isPlaying || player.isPaused || Shows("m_ViewPanelRoot"));
            Assert.Equal(0, player.time);
        }
    }
}
