/*
 * Exposes one Inspector-assigned Image field, imageIcon, and has no behavior.
 */
using UnityEngine;
using UnityEngine.UI;

public class Item_MoreSlots : MonoBehaviour
{
    public Image imageIcon;
}
