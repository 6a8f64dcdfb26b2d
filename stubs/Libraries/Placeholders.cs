// Stand-ins for libraries the game only imports so far (MasterAudio, DOTween, FinalIK,
// Boomlagoon JSON): each namespace holds its library's main type, with no members until the game
// calls one.
namespace DarkTonic.MasterAudio
{
    public class MasterAudio : UnityEngine.MonoBehaviour { }
}

namespace DG.Tweening
{
    public static class DOTween { }
}

namespace RootMotion.FinalIK
{
    public abstract class IK : UnityEngine.MonoBehaviour { }
}

namespace Boomlagoon.JSON
{
    public class JSONObject { }
}
