/*
 * Shows loot totals and short-lived gain popups. SetMoney and SetCard always write the totals but
 * show the window only for positive amounts. OnceMoney and OnceCard add each gain to a popup sum,
 * display it as +N and restart a two-second coroutine that hides the popup and resets the sum.
 * Hide also hides both popups.
 */
using UnityEngine;
using System.Collections;


public class UILootDrop : NGUIChildGUI
{
    #region GUI_SmartObject - 不要填程式碼
    private const string GUI_SMARTOBJECT_NAME = "UILootDrop";
    #endregion

    #region New - 請依規則撰寫程式碼，之前的GUI請留在, 避免Designer 產生的程式碼錯誤
    public UILabel LabelMoney;
    public UILabel LabelCard;
    public UILabel LabelPerMoney;
    public UILabel LabelPerCard;

    /// <summary>
    /// Popup sums, reset to 0 when their popup times out.
    /// </summary>
    private int PerMoney;
    private int PerCard;

    #region SmartObject
    private UILootDrop()
        : base(GUI_SMARTOBJECT_NAME)
    {
    }
    #endregion

    public void SetMoney(int Money)
    {
        if (Money > 0)
            Show();

        LabelMoney.text = Money.ToString();
    }

    public void SetCard(int Card)
    {
        if (Card > 0)
            Show();

        LabelCard.text = Card.ToString();
    }

    public void OnceMoney(int Money)
    {
        // Gains are dropped while the window is inactive, since Unity cannot start coroutines on
        // an inactive object.
        if (gameObject.activeInHierarchy == true)
        {
            PerMoney += Money;
            LabelPerMoney.text = "+" + PerMoney.ToString();

            // Stopping by name restarts the timer: gains of 5 then 3 within two seconds show +5,
            // then +8, and the popup hides two seconds after the second gain.
            StopCoroutine("DeleteOnceMoney");
            StartCoroutine("DeleteOnceMoney", LabelPerMoney.gameObject);
        }
    }

    public void OnceCard(int Card)
    {
        if (gameObject.activeInHierarchy == true)
        {
            PerCard += Card;
            LabelPerCard.text = "+" + PerCard.ToString();

            StopCoroutine("DeleteOnceCard");
            StartCoroutine("DeleteOnceCard", LabelPerCard.gameObject);
        }
    }

    IEnumerator DeleteOnceMoney(GameObject Go)
    {
        // 啟動
        Go.SetActive(true);

        // 等待
        yield return new WaitForSeconds(2.0f);

        // 關閉
        Go.SetActive(false);

        // 清空數值
        PerMoney = 0;
        // Position and scale return to their defaults for the next popup.
        Go.transform.localPosition = Vector3.zero;
        Go.transform.localScale = Vector3.one;
    }

    IEnumerator DeleteOnceCard(GameObject Go)
    {
        // 啟動
        Go.SetActive(true);

        // 等待
        yield return new WaitForSeconds(2.0f);

        // 關閉
        Go.SetActive(false);

        // 清空數值
        PerCard = 0;
        Go.transform.localPosition = Vector3.zero;
        Go.transform.localScale = Vector3.one;
    }

    public override void Hide()
    {
        base.Hide();

        LabelPerMoney.gameObject.SetActive(false);
        LabelPerCard.gameObject.SetActive(false);
    }
    #endregion
}
