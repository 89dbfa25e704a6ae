/*
 * Immutable pair of a MainController and its MainView; RouterLayer keeps one per open view in its
 * stack and looks entries up by controller.
 */
using Assets.LorriTra.Core.Scripts.Router.Controller;
using Assets.LorriTra.Core.Scripts.Router.View;

namespace Assets.LorriTra.Core.Scripts.Router.RouterBase
{
    public class ViewController
    {
        public ViewController(MainController mainController, MainView mainView)
        {
            MainView = mainView;
            MainController = mainController;
        }

        public MainController MainController { get; }

        public MainView MainView { get; }
    }
}
