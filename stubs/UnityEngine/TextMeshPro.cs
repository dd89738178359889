// Stands in for Unity's UI base class and TextMeshPro's text components: each holds its text.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour { }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
    }

    public class TMP_InputField : UnityEngine.Behaviour
    {
        public string text = "";
    }
}
