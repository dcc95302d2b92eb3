/*
 * Draws the battle point bar and, while points are below the maximum, a minutes:seconds countdown.
 * Each frame, Update pulls the current points, the maximum and the remaining time from
 * StatusBarUnit and redraws the bar and labels.
 */
using UnityEngine;
using StatusBar;
using DataHolder;

namespace Shop {
public class ShopBpBarController : MonoBehaviour {

    [Header("BarObject")]
    [SerializeField] protected UISprite barSprite = null;
    [SerializeField] protected UILabel barLabel = null;
    [SerializeField] protected UILabel barMaxLabel = null;

    [Header("Label")]
    [SerializeField] private UILabel timeLabel = null;

    //BP
    private int currentBp;
    private int maxBp;
    private int bpAllRecoveryTime;
    private float bpRemainTime;
    
    void Update () {
        GetBattlePointData();
        SetBp(currentBp, maxBp);

        if(maxBp <= currentBp){
            timeLabel.gameObject.SetActive(false);
        }else{
            timeLabel.gameObject.SetActive(true);
            // The remaining time is re-read every frame before this subtraction, so the deltaTime
            // step only affects this frame's display. Adding one second rounds the display up, so
            // about 59.4 seconds left shows 01:00.
            bpRemainTime -= Time.deltaTime;
            System.TimeSpan t = System.TimeSpan.FromSeconds(bpRemainTime + 1);
            string limitTime;
            limitTime = string.Format ("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
            timeLabel.text = limitTime;
        }
    }

    public void SetBp(int current, int max){
        if(0 < max){
            // The fill ratio is clamped to 1, so 120 of 100 points fills the bar fully. A max of 0
            // or less leaves the fill untouched, but both labels still update.
            float fillNum = (float)current / (float)max;
            if(fillNum > 1.0f){
                fillNum = 1.0f;
            }
            if(fillNum <= 1.0f){
                barSprite.fillAmount = fillNum;
            }
        }

        barLabel.text = current.ToString();
        barMaxLabel.text = string.Format(ExternalTextController.Instance.GetText("battle_label_bp_max"),max);
    }

    private void GetBattlePointData(){
        currentBp               = StatusBarUnit.statusBarUnit.GetCurrentBp();
        maxBp                   = StatusBarUnit.statusBarUnit.GetMaxBp();
        bpRemainTime            = StatusBarUnit.statusBarUnit.GetBpRemainTime();
    }
}
}
