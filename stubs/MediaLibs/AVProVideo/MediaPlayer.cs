// Stand-in for RenderHeads AVPro Video: the media player component the 360 sphere is given (no decoding).
using UnityEngine;
namespace RenderHeads.Media.AVProVideo
{
    public class MediaPlayer : MonoBehaviour
    {
    }
}
