// Stand-ins for libraries the game only imports so far (Ez.Pooly pooling, MasterAudio): each
// namespace holds its library's main type, with no members until the game calls one.
namespace Ez.Pooly
{
    public class Pooly : UnityEngine.MonoBehaviour { }
}

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : UnityEngine.MonoBehaviour { }
}
