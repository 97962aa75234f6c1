/*
 * Extends the stage-select scroll view so that a drag the stage selector does not treat as a
 * scroll still clicks the stage button it started on. The press target is recorded at drag start.
 * At drag end, the object under the pointer must match that target before the click is forwarded.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CustomScrollRect : ScrollRect
{
        StageSelect _stageSelect;
        GameObject TapGO;

        protected override void Awake()
        {
                // Expects the StageSelect component exactly three levels above this object.
                _stageSelect = transform.parent.parent.parent.GetComponent<StageSelect>();
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
                base.OnBeginDrag(eventData);
                // Remembered so the end of the drag can check that the pointer is still on the
                // same button.
                TapGO = eventData.pointerPress;
        }
        public override void OnDrag(PointerEventData eventData)
        {
                base.OnDrag(eventData);
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
                base.OnEndDrag(eventData);

                // A false result makes the drag count as a tap.
                if (!_stageSelect.OnScroll(eventData.pressPosition, eventData.position))
                {
                        bool isMatch = false;
                        if (eventData.pointerEnter != null)
                        {
                                if (eventData.pointerEnter.name.Equals("release") && (eventData.pointerEnter == TapGO))
                                {
                                        isMatch = true;
                                }
                                else if (eventData.pointerEnter.name.Equals("num") && (eventData.pointerEnter.transform.parent.parent.gameObject == TapGO))
                                {
                                        // A num label sits two levels below its button, so its
                                        // grandparent is compared instead.
                                        isMatch = true;
                                }
                                else if (eventData.pointerEnter.name.Equals("bonus") && (eventData.pointerEnter == TapGO))
                                {
                                        isMatch = true;
                                }
                        }

                        var go = eventData.lastPress;
                        if (go != null && isMatch)
                        {
                                Button button = go.GetComponent<Button>();
                                if (button != null)
                                {
                                        // Sends the click directly to the pressed button.
                                        button.OnPointerClick(eventData);
                                }
                        }
                }
        }
}
