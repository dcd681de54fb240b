/*
 * Runs the loading screen: Start plays three animations, starts login through NetworkManager and
 * plays the BGM; Update animates the dots and, once login has called back and at least 2.5 seconds
 * have passed, shows the main layout, opens the first hot deal popup and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingScript : MonoBehaviour
{
    public Text textLoading;
    public Animation[] aniLoad;
    
    int cnt;
    bool bLoading;
    float fTimeDelay;

	void Start ()
    {
        bLoading = false;
        fTimeDelay = 0;
        aniLoad[0].Play("title");
        aniLoad[1].Play("Machine");
        aniLoad[2].Play("Light");

        transform.localPosition = Vector3.zero;
        NetworkManager.instance.NetLogin(cbNetClientConfig);
        SoundManager.Instance.SoundPlayBGM("b_bgm01");
	}

    void Update()
    {
        // cnt runs 0 to 59, showing one, two, then three dots for 20 frames each.
        if (cnt / 20 == 0)
            textLoading.text = "Loading.";
        else if (cnt / 20 == 1)
            textLoading.text = "Loading..";
        else if (cnt / 20 == 2)
            textLoading.text = "Loading...";

        if (++cnt >= 60)
            cnt = 0;

        if (bLoading && fTimeDelay >= 2.5f)
        {
            gameObject.SetActive(false);
            GameManager.instance.goLayout.SetActive(true);

            NetworkManager.instance.hotdeal0.Show();

            Destroy(gameObject);
        }

        fTimeDelay = fTimeDelay + Time.deltaTime;
    }

    public void cbNetClientConfig()
    {
        bLoading = true;
    }
}
