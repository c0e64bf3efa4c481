/*
 * Starts loading the Main scene asynchronously and reflects its progress in a bar width and a
 * percentage label. For players whose play count is above zero, activation is held back and the
 * GSMComponent is enabled; Update releases activation once GSM reports login complete.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadingScreen : MonoBehaviour
{
    public Image fill;
    public Text percentText;
    private AsyncOperation loading;
    private float timeLoading;
    private float StartWidth=76.86f;
    private float EndWidth = 634.32f;
	// Use this for initialization
	void Start ()
	{
        loading = SceneManager.LoadSceneAsync("Main");
        if (UserLocalData.getNumberTimePlayGame() > 0)
        {
            loading.allowSceneActivation = false;
            GameObject gsmObj = GameObject.Find("StaticComponent").transform.Find("GSMComponent").gameObject;
            if (gsmObj != null)
            {
                gsmObj.SetActive(true);
            }
        }
    }

    void Update()
    {
        // Width grows linearly with progress; for example, 0.5 gives 76.86 + 0.5 × 557.46 ≈
        // 355.59.
        fill.rectTransform.sizeDelta = new Vector2(StartWidth+loading.progress * (EndWidth-StartWidth), fill.rectTransform.sizeDelta.y);
        if (percentText != null)
        {
            percentText.text = "Loading songs..." + ((int)(loading.progress * 100)).ToString() + "%";
        }
        timeLoading += Time.deltaTime;
        // Once more than 5 seconds have passed and progress is past half, the label becomes a
        // countdown; for example, 7.2 s shows ceil(12.8) = 13s.
        if (percentText != null && loading.progress > 0.5f && timeLoading>5)
        {
            percentText.text = "Check internet..." + Mathf.CeilToInt(20 - timeLoading) + "s";
        }
        if(!loading.allowSceneActivation && GSM.instance != null && GSM.instance.isLoginComplete)
        {
            loading.allowSceneActivation = true;
        }
    }
}
