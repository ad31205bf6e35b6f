/*
 * Controls a wait animation: show it with a message, close, pause or restart.
 */
namespace Valsano.Utils
{
    public interface IWaitAnimation
    {
        void ShowWaitAnimation(string displaymessage);
        void CloseWaitAnimation();
        void ReStartWaitAnimation();
        void PauseWaitAnimation();
    }
}
