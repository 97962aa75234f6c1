/* Stands in for UnityEngine.RectTransform: a UI transform with a size. Anchors are taken as one point with the
   pivot at the centre, so anchoredPosition is the local x, y and rect is centred on the pivot. */
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        public Rect rect => new Rect(-sizeDelta.x * 0.5f, -sizeDelta.y * 0.5f, sizeDelta.x, sizeDelta.y);
        /// <summary>The lower left corner relative to the anchor.</summary>
        public Vector2 offsetMin => anchoredPosition - sizeDelta * 0.5f;
    }
}
