/*
 * Activates the assigned PopupMap's object first, then calls its SetValue.
 */
using UnityEngine;

public class JalranoPopupMap : MonoBehaviour {

    public PopupMap _popupMap;

    public void ShowMap()
    {
        _popupMap.gameObject.SetActive(true);
        _popupMap.SetValue();
    }
}
