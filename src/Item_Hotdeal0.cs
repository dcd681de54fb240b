/*
 * Holds the row references that Hotdeal.Init fills in for each offer.
 */
using UnityEngine;
using UnityEngine.UI;

public class Item_Hotdeal0 : MonoBehaviour
{
    public Text textSale;
    public Image imageStrike;
    public Text textReward;
    public Text textBuy;
    public Button btnBuy;
}
