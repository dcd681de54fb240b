/*
 * Builds and shows one offer popup for the cash shop. Init reads the cash shop list from
 * NetworkManager, makes a row under tfGrid for each active entry of the type chosen by eHotdeal,
 * wires its buy button to NetCashShopBuy, grows rtRoot by one grid cell per row, then hides the
 * popup. Show opens it only if Init set bView, otherwise it goes straight to cbClose. cbClose
 * opens the next popup for the first two types and destroys this object, so Init must run before
 * Show.
 */
using UnityEngine;
using UnityEngine.UI;

public class Hotdeal : MonoBehaviour
{
    /// <summary>
    /// Chooses which entries Init lists and which popup cbClose opens next; HT_BONUS opens none.
    /// </summary>
    public enum HOTDEAL_TYPE
    {
        HT_FIRST_PURCHASE,
        HT_HOTDEAL,
        HT_BONUS
    }
    public HOTDEAL_TYPE eHotdeal;
    public GameObject goBlack;
    public RectTransform rtRoot;
    public Transform tfGrid;
    public Animator animator;

    /// <summary>
    /// Set by Init when the popup has something to show; Show checks it.
    /// </summary>
    bool bView;
    /// <summary>
    /// Number of rows Init created, used to size rtRoot.
    /// </summary>
    int cnt;
    Vector2 v2 = Vector2.zero;

    public void Init()
    {
        switch (eHotdeal)
        {
            case HOTDEAL_TYPE.HT_FIRST_PURCHASE:
                // Only users whose is_perchase flag is false get this popup; otherwise nothing is
                // built, bView stays false and Show goes straight to cbClose.
                if (NetworkManager.instance.loginRES.tbl_user.is_perchase == false)
                {
                    // Set before any entry is matched, so the popup opens even if no eST_WELCOME
                    // entry is active.
                    bView = true;
                    cnt = 0;

                    rtRoot.gameObject.SetActive(true);
                    for (int i = 0; i < NetworkManager.instance.cashShopRES.data.Length; i++)
                    {
                        // An entry needs is_active equal to "1" and type "eST_WELCOME", both
                        // compared as strings.
                        if (NetworkManager.instance.cashShopRES.data[i].is_active.Equals("1") && NetworkManager.instance.cashShopRES.data[i].type.Equals("eST_WELCOME"))
                        {
                            GameObject go = Instantiate(Resources.Load("Prefab/Item_Hotdeal")) as GameObject;
                            go.transform.SetParent(tfGrid);
                            go.transform.localPosition = Vector3.zero;
                            go.transform.localScale = Vector3.one;

                            go.GetComponent<Item_Hotdeal0>().textSale.text = GameManager.instance.SetComma(NetworkManager.instance.cashShopRES.data[i].original_credit);
                            // The strike image keeps its height and takes the sale text's
                            // preferred width plus 10, so 80 becomes 90.
                            v2 = go.GetComponent<Item_Hotdeal0>().imageStrike.rectTransform.sizeDelta;
                            v2.x = go.GetComponent<Item_Hotdeal0>().textSale.preferredWidth + 10;
                            go.GetComponent<Item_Hotdeal0>().imageStrike.rectTransform.sizeDelta = v2;
                            go.GetComponent<Item_Hotdeal0>().textReward.text = GameManager.instance.SetComma(NetworkManager.instance.cashShopRES.data[i].credit);
                            go.GetComponent<Item_Hotdeal0>().textBuy.text = "$" + NetworkManager.instance.cashShopRES.data[i].price;

                            // Copying the entry into a local gives each listener its own entry;
                            // capturing i would leave every button on the loop's final index.
                            CashShop _shop = NetworkManager.instance.cashShopRES.data[i];
                            go.GetComponent<Item_Hotdeal0>().btnBuy.onClick.AddListener(() => cbButtonCashShopSelected(_shop));
                            cnt++;
                        }
                    }
                    v2 = rtRoot.sizeDelta;
                    // The root grows by one cell per row: two rows with a cell height of 120 add
                    // 240.
                    v2.y += cnt * tfGrid.GetComponent<GridLayoutGroup>().cellSize.y;
                    rtRoot.sizeDelta = v2;
                    // Hidden until Show activates it again.
                    rtRoot.gameObject.SetActive(false);
                    goBlack.SetActive(false);
                }
                break;
            case HOTDEAL_TYPE.HT_HOTDEAL:
                cnt = 0;

                rtRoot.gameObject.SetActive(true);
                for (int i = 0; i < NetworkManager.instance.cashShopRES.data.Length; i++)
                {
                    if (NetworkManager.instance.cashShopRES.data[i].is_active.Equals("1") && NetworkManager.instance.cashShopRES.data[i].type.Equals("eST_HOTDEAL"))
                    {
                        // Here bView is set only when at least one eST_HOTDEAL entry matches.
                        bView = true;
                        GameObject go = Instantiate(Resources.Load("Prefab/Item_Hotdeal")) as GameObject;
                        go.transform.SetParent(tfGrid);
                        go.transform.localPosition = Vector3.zero;
                        go.transform.localScale = Vector3.one;

                        // The sale text shows half of credit, so "1000" gives 500; decimal.Parse
                        // throws on a credit that is not numeric.
                        go.GetComponent<Item_Hotdeal0>().textSale.text = GameManager.instance.SetComma((decimal.Parse(NetworkManager.instance.cashShopRES.data[i].credit) / 2).ToString());
                        v2 = go.GetComponent<Item_Hotdeal0>().imageStrike.rectTransform.sizeDelta;
                        v2.x = go.GetComponent<Item_Hotdeal0>().textSale.preferredWidth + 10;
                        go.GetComponent<Item_Hotdeal0>().imageStrike.rectTransform.sizeDelta = v2;
                        go.GetComponent<Item_Hotdeal0>().textReward.text = GameManager.instance.SetComma(NetworkManager.instance.cashShopRES.data[i].credit);
                        go.GetComponent<Item_Hotdeal0>().textBuy.text = "$" + NetworkManager.instance.cashShopRES.data[i].price;
                        
                        CashShop _shop = NetworkManager.instance.cashShopRES.data[i];
                        go.GetComponent<Item_Hotdeal0>().btnBuy.onClick.AddListener(() => cbButtonCashShopSelected(_shop));
                        cnt++;
                    }
                }
                v2 = rtRoot.sizeDelta;
                v2.y += cnt * tfGrid.GetComponent<GridLayoutGroup>().cellSize.y;
                rtRoot.sizeDelta = v2;
                rtRoot.gameObject.SetActive(false);
                goBlack.SetActive(false);
                break;
            case HOTDEAL_TYPE.HT_BONUS:
                cnt = 0;

                rtRoot.gameObject.SetActive(true);
                for (int i = 0; i < NetworkManager.instance.cashShopRES.data.Length; i++)
                {
                    if (NetworkManager.instance.cashShopRES.data[i].is_active.Equals("1") && NetworkManager.instance.cashShopRES.data[i].type.Equals("eST_HOTDEAL_OFF"))
                    {
                        bView = true;
                        // Bonus rows use the Item_Hotdeal2 prefab but still read its Item_Hotdeal0
                        // component.
                        GameObject go = Instantiate(Resources.Load("Prefab/Item_Hotdeal2")) as GameObject;
                        go.transform.SetParent(tfGrid);
                        go.transform.localPosition = Vector3.zero;
                        go.transform.localScale = Vector3.one;

                        // Here the sale text is the regular price and the buy text is
                        // hotdeal_price.
                        go.GetComponent<Item_Hotdeal0>().textSale.text = "$" + NetworkManager.instance.cashShopRES.data[i].price;
                        v2 = go.GetComponent<Item_Hotdeal0>().imageStrike.rectTransform.sizeDelta;
                        v2.x = go.GetComponent<Item_Hotdeal0>().textSale.preferredWidth + 10;
                        go.GetComponent<Item_Hotdeal0>().imageStrike.rectTransform.sizeDelta = v2;
                        go.GetComponent<Item_Hotdeal0>().textReward.text = GameManager.instance.SetComma(NetworkManager.instance.cashShopRES.data[i].credit);
                        go.GetComponent<Item_Hotdeal0>().textBuy.text = "$" + NetworkManager.instance.cashShopRES.data[i].hotdeal_price;

                        CashShop _shop = NetworkManager.instance.cashShopRES.data[i];
                        go.GetComponent<Item_Hotdeal0>().btnBuy.onClick.AddListener(() => cbButtonCashShopSelected(_shop));
                        cnt++;
                    }
                }
                v2 = rtRoot.sizeDelta;
                v2.y += cnt * tfGrid.GetComponent<GridLayoutGroup>().cellSize.y;
                rtRoot.sizeDelta = v2;
                rtRoot.gameObject.SetActive(false);
                goBlack.SetActive(false);
                break;
        }
    }

    public void Show()
    {
        if (bView)
        {
            SoundManager.Instance.SoundPlaySE("c_popup_normal");

            rtRoot.gameObject.SetActive(true);
            goBlack.SetActive(true);
            animator.Play("Popup_Open");
        }
        else
        {
            // With nothing to show, the popup is skipped and the chain moves on.
            cbClose();
        }
    }

    public void cbButtonCashShopSelected(CashShop _shop)
    {
        NetworkManager.instance.NetCashShopBuy(_shop);
    }

    /// <summary>
    /// Plays the close animation and calls cbClose by name 0.5 seconds later, so renaming cbClose
    /// breaks the delayed call.
    /// </summary>
    public void cbButtonClose()
    {
        SoundManager.Instance.SoundPlaySE("c_btn_normal");

        animator.Play("Popup_Close");
        Invoke("cbClose", 0.5f);
    }

    /// <summary>
    /// First-purchase opens hotdeal1, hot deal opens hotdeal2, bonus ends the chain; this object is
    /// destroyed in every case.
    /// </summary>
    public void cbClose()
    {
        if (eHotdeal == HOTDEAL_TYPE.HT_FIRST_PURCHASE)
        {
            NetworkManager.instance.hotdeal1.Show();
        }
        else if (eHotdeal == HOTDEAL_TYPE.HT_HOTDEAL)
        {
            NetworkManager.instance.hotdeal2.Show();
        }

        Destroy(gameObject);
    }
}
