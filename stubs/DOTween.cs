// Stand-in for the DOTween tween library: no tweens run here, so there are none to kill.
namespace DG.Tweening
{
    public static class DOTween
    {
        public static int KillAll(bool complete = false) { return 0; }
    }
}
