// Stand-in for the BlendModes asset's effect component: it holds the overlay colour it is given.
using UnityEngine;

namespace BlendModes
{
    public class BlendModeEffect : MonoBehaviour
    {
        public Color OverlayColor = Color.white;
    }
}
