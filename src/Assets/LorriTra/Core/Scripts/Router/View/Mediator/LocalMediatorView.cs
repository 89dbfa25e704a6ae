/*
 * Empty base for per-view mediators cached by MediatorLocalGroupView.GetMediator.
 */
namespace Assets.LorriTra.Core.Scripts.Router.View.Mediator
{
    public abstract class LocalMediatorView
    {
    }
}
