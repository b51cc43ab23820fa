using DordaTra.LCC.App;

namespace DordaTra.LCC.UI.Controller
{
    /// <summary>
    /// The crosshair's click animation. No crosshair view exists yet, so only its state is kept.
    /// </summary>
    public class CrosspointerController : SingletonMono<CrosspointerController>
    {
        private bool _isClickAnim;

        public void CrosspointerToggleAnim()
        {
            _isClickAnim = !_isClickAnim;
        }
    }
}
