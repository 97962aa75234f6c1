/*
 * Lets the player tap an already placed part to reopen it in the operate panel in replace mode.
 * Each frame it raycasts from the mouse. A press on a part records its grid cell and resets a
 * timer. A release on the same cell within 0.3 seconds opens the panel, provided nothing real sits
 * on top of the part. Both panel callbacks show the selection panel again and re-put the part, and
 * the second first restores the part's old direction.
 */
using UnityEngine;

public class PartsReplaceControler : MonoBehaviour
{
    /// <summary>
    /// Time in seconds; a release later than this after the press counts as a hold, not a tap.
    /// </summary>
    static readonly float PressTime = 0.3f; // 押し続けた判定

    /// <summary>
    /// Grid cell of the part under the last press, compared on release.
    /// </summary>
    int _X;
    int _Y;
    int _H;
    float _PressTimer;

    //===========================================================
    // <summary>初期化</summary>
    //===========================================================
    void Start()
    {
        _PressTimer = 0;
    }

    //===========================================================
    // <summary>更新</summary>
    //===========================================================
    void Update()
    {
        // No input is handled while a tutorial is running.
        if (Singleton<TutorialManager>.Instance.IsTutorial == true)
            return;

        CheckInput();
    }

    public void OnDestroy()
    { 
    }

    //===========================================================
    // <summary>入力チェック</summary>
    //===========================================================
    private void CheckInput()
    {
        // Input is also ignored while the camera moves, and the press timer does not advance then.
        if (Singleton<GameManager>.Instance.IsMoveCamera == true)
            return;

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit = new RaycastHit();
        // The timer counts up every frame the check runs after the last press.
        _PressTimer += Time.deltaTime;

        if (Physics.Raycast(ray, out hit, Mathf.Infinity) == true)
        {
            var obj = hit.collider.gameObject;
            var parent = obj.transform.parent;
            // A hit counts only when the collider's grandparent or great-grandparent is this
            // object's own parent, which limits taps to parts under that same container.
            if (parent != null && (parent.parent == transform.parent || (parent.parent != null && parent.parent.parent == transform.parent)))
            {
                // The PartsBase is looked up on the collider's parent first, then one level
                // higher.
                PartsBase parts = parent.gameObject.GetComponent<PartsBase>();
                if (parts == null)
                    parts = parent.parent.gameObject.GetComponent<PartsBase>();

                // タップした
                if (Input.GetMouseButtonUp(0) && _PressTimer <= PartsReplaceControler.PressTime)
                {
                    // The release must land on the same cell as the press; pressing at (2,3,0) and
                    // releasing over (2,4,0) does nothing.
                    if (IsReplace(parts) == true &&
                        parts.SetData.x == _X &&
                        parts.SetData.y == _Y &&
                        parts.SetData.h == _H)
                    {
                        MeshRenderer mesh = obj.GetComponent<MeshRenderer>();
                        if (mesh != null)
                        {
                            // The direction is saved before the panel opens, so the second
                            // callback can undo any rotation made in the panel.
                            var old_dir = parts.SetData.Dir;
                            Singleton<GameManager>.Instance.DisableSelectingParts();
                            Singleton<GameManager>.Instance.PartsPanelSelect.SetActive(false);
                            // Part selection is disabled and the select panel hidden while the
                            // operate panel runs. The first callback receives a mesh renderer, and
                            // both callbacks end by calling Put on the part.
                            Singleton<GameManager>.Instance.PartsPanelOperate.OnRun(parts.SetData.Parts,
                                (MeshRenderer meshRenderer) =>
                                {
                                    ChangeMaterial(meshRenderer, false);

                                    Singleton<GameManager>.Instance.PartsPanelSelect.SetActive(true);
                                    parts.Put();
                                },
                                () =>
                                {
                                    if (parts != null)
                                        parts.SetDirection(old_dir);

                                    Singleton<GameManager>.Instance.PartsPanelSelect.SetActive(true);
                                    parts.Put();
                                },
                                parts.gameObject,
                                PartsPanelOperate.Mode.Replace);
                        }
                    }
                }
                // 押し始めた場所を記憶
                else if (Input.GetMouseButtonDown(0))
                {
                    _X = parts.SetData.x;
                    _Y = parts.SetData.y;
                    _H = parts.SetData.h;
                    _PressTimer = 0;
                }
            }
        }
    }
    //===========================================================
    // <summary>入れ替え可能かチェック</summary>
    // <param name="parts">パーツ</param>
    // <returns>入れ替え可能かどうか</returns>
    //===========================================================
    private bool IsReplace(PartsBase parts)
    {
        // A part is replaceable when the cell above is empty. When that cell holds a dummy entry,
        // it is still replaceable if the cell two levels up returns null. Any real part directly
        // above blocks it.
        if (parts == null)
            return false;
        if (Singleton<GameManager>.Instance.IsSetObject(parts.SetData.x, parts.SetData.y, parts.SetData.h + 1) == false)
            return true;
        var data = Singleton<GameManager>.Instance.GetParts(parts.SetData.x, parts.SetData.y, parts.SetData.h + 1);
        if (data.IsDummy)
        {
            data = Singleton<GameManager>.Instance.GetParts(parts.SetData.x, parts.SetData.y, parts.SetData.h + 2);
            if (data == null)
                return true;
        }
        return false;
    }

    private void ChangeMaterial(MeshRenderer mesh, bool moving)
    {
    }
}
