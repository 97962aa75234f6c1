/* Stands in for the ObrarexComment review prompt: ShowCommentPanel opens its panel; the close button's
   CloseCommentPanel hides it and runs the caller's callback. Each prints one [review] line. */
using System;
using UnityEngine;

namespace ObrarexComment
{
    public class CommentController : MonoBehaviour
    {
        public GameObject Panel;    // the prompt; its close button calls CloseCommentPanel
        Action _callback;

        public void ShowCommentPanel(Action callback)
        {
            _callback = callback;
            Panel.SetActive(true);
            Host.Print("[review] ShowCommentPanel");
        }

        public void CloseCommentPanel()
        {
            Panel.SetActive(false);
            Host.Print("[review] CloseCommentPanel");
            Action callback = _callback;
            _callback = null;
            if (callback != null) callback();
        }
    }
}
