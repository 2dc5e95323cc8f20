// Stand-in for Unity's render pipeline (UnityEngine.Rendering, URP): nothing is drawn; a Volume's
// profile holds its components, Bloom among them, with a tint that scripts read and write.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public class VolumeComponent : Object { }

    public class VolumeParameter<T>
    {
        public T value;
    }

    public class ColorParameter : VolumeParameter<Color>
    {
        public ColorParameter(Color value) { this.value = value; }
    }

    public class VolumeProfile : Object
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();
    }

    public class Volume : Behaviour
    {
        public VolumeProfile profile = new VolumeProfile();
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Bloom : VolumeComponent
    {
        public ColorParameter tint = new ColorParameter(Color.white);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene is rebuilt at the end of the frame; DontDestroyOnLoad roots and statics live on.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestSceneLoad();
    }
}
