// Stands in for Unity's UI package (UnityEngine.UI): Graphic and its Text, Image and RawImage, which keep
// their values and draw nothing.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        // Like the engine's RequireComponent(RectTransform): a UI object's transform is a RectTransform.
        protected Graphic()
        {
            if (!(transform is RectTransform)) gameObject.AddComponent<RectTransform>();
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Image : MaskableGraphic
    {
        public float fillAmount = 1f;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;

        // Sizes the RectTransform to the texture's pixel size.
        public void SetNativeSize()
        {
            RectTransform rt = GetComponent<RectTransform>();
            if (texture != null && rt != null)
            {
                rt.sizeDelta = new Vector2(texture.width, texture.height);
            }
        }
    }
}
