// Stand-in for the HTC in-house movie player plugin (HTCMoviePlayer): the movie texture component (a renderer: no decoding).
using UnityEngine;
namespace HTCMoviePlayer
{
    public class MovieTexture : MonoBehaviour
    {
    }
}
