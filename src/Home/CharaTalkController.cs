/*
 * Shows a speech balloon with one randomly chosen comment from the displayed card.
 * GetDisplayCardData collects the comments, and PlayActivateTalkBalloon picks one and runs
 * ActivateTalkBalloon. That coroutine fades and scales the balloon in, starts a bounce, and
 * schedules PlayInactivateTalkBalloon 2.5 s later to fade and shrink it out. Both coroutines share
 * talkBalloonFlag, so a new balloon is ignored while one is showing.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;


namespace Home
{
    public class CharaTalkController : MonoBehaviour
    {
        [SerializeField]
        [Header("Object")]
        private UISprite talkBalloonSprite;

        [SerializeField]
        private GameObject talkBalloon;
    
        [SerializeField]
        private UILabel talkMessage;
    
        /// <summary>
        /// True from the start of showing until hiding has finished and the balloon is deactivated;
        /// show requests in that span are dropped.
        /// </summary>
        private bool talkBalloonFlag = false;
        private float activateBalloonTime = 2.5f;

        private float duration = 0.15f;
        /// <summary>
        /// Multipliers applied to the scale captured in PlayBoundAnimation: 1.05, 0.85 and 1 times
        /// that scale.
        /// </summary>
        private Vector3 big = new Vector3(1.05f, 1.05f, 1.05f);
        private Vector3 middle = new Vector3(1, 1, 1);
        private Vector3 small = new Vector3(0.85f, 0.85f, 0.85f);
		private Vector3 mScale;
    
        private List<CommentInfoData> commentList = new List<CommentInfoData>();
        /// <summary>
        /// Appends rather than replaces, so repeated calls add the same comments again; a null
        /// comment_info adds nothing.
        /// </summary>
        public void GetDisplayCardData(DisplayCardInfoData data)
        {
            if(null != data.comment_info)
            {
                int len = data.comment_info.Count;
                for(int i = 0; i < len; i++)
                {
                    commentList.Add(data.comment_info[i]);
                }
            }
        }
    
        private void OnDestroy ()
        {
            if(null != talkBalloon)
            {
                iTween.Stop (talkBalloon);
            }
        }

        /// <summary>
        /// Display cardinfo balloon.
        /// </summary>
        public void PlayActivateTalkBalloon()
        {
            if(null == commentList || commentList.Count < 1)
            {
                return;
            }

            // The int overload of Random.Range excludes the maximum, so the index runs from 0 to
            // Count-1.
            int ran = Random.Range(0, commentList.Count);
            StartCoroutine(ActivateTalkBalloon(commentList[ran]));
        }

        private IEnumerator ActivateTalkBalloon(CommentInfoData commentInfo)
        {
		    if (talkBalloonFlag) {
			    yield break;	
		    }

		    // The comment is substituted into the external text template fetched by key.
		    this.talkMessage.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("home_template_balloon_text"), commentInfo.comment);
            talkBalloonFlag = true;
		    talkBalloon.SetActive(true);
		    float animationTime = 0.4f;
		    float aTimer = 0;
		    Hashtable scaleTable = new Hashtable();
		    scaleTable.Add("x", 1f);
		    scaleTable.Add("y", 1f);
		    scaleTable.Add("time", animationTime);
		    iTween.ScaleTo(talkBalloon, scaleTable) ;

		    Color endCol = talkBalloonSprite.color;
		    endCol.a = 1f;
		    talkBalloonSprite.alpha = 0f;
		    Color startCol = talkBalloonSprite.color ;
		    // Fades the sprite alpha from 0 to 1 over 0.4 s while iTween scales x and y to 1 over
		    // the same time.
		    while (aTimer < animationTime) {
			    aTimer += Time.deltaTime;
			    talkBalloonSprite.color = Color.Lerp (startCol, endCol, aTimer / animationTime);
			    yield return null;
		    }

		    StartCoroutine (PlayBoundAnimation ());
		    // Hiding starts 2.5 s after the fade-in ends, regardless of whether the bounce is
		    // still running.
		    Invoke ("PlayInactivateTalkBalloon", activateBalloonTime);
        }

        private void PlayInactivateTalkBalloon ()
        {
            StartCoroutine(InactivateTalkBalloon());
        }

        private IEnumerator InactivateTalkBalloon ()
        {
		    if (!talkBalloonFlag) {
			    yield break;
		    }

		    float animationTime = 0.5f;
		    float aTimer = 0;

		    Hashtable scaleTable = new Hashtable();
		    scaleTable.Add ("x", 0.85f);
		    scaleTable.Add ("y", 0.85f);
		    scaleTable.Add ("time", animationTime);
		    // Shrinks to 0.85 while fading alpha to 0 over 0.5 s; a further 0.5 s wait follows
		    // before the balloon is deactivated and the flag cleared.
		    iTween.ScaleTo (talkBalloon, scaleTable) ;

		    Color endCol = talkBalloonSprite.color ;
		    endCol.a = 0f;
		    Color startCol = talkBalloonSprite.color;
		    while (aTimer < animationTime) {
			    aTimer += Time.deltaTime;
			    talkBalloonSprite.color = Color.Lerp (startCol, endCol, aTimer / animationTime);
			    yield return null;
		    }

		    yield return new WaitForSeconds (animationTime);
		    talkBalloon.SetActive (false);
		    talkBalloonFlag = false;
        }

        private IEnumerator PlayBoundAnimation()
        {
		    // Random 0 to 1.5 s delay before the bounce; the scale is read after it, so the bounce
		    // is relative to whatever scale the balloon has at that moment.
		    float ran = Random.Range (0f, 1.5f);
		    yield return new WaitForSeconds (ran);

		    this.mScale = this.talkBalloon.transform.localScale;
		    // Each step starts a 0.15 s tween, but the next begins after 0.12, 0.08 and 0.1 s, so
		    // steps overlap: big, small, big, then back to the captured scale.
		    TweenScale tween = TweenScale.Begin (this.talkBalloon, this.duration, Vector3.Scale (this.mScale, this.big));
		    tween.method = UITweener.Method.EaseInOut;
		    tween = null;

		    yield return new WaitForSeconds (0.12f);
		    tween = TweenScale.Begin (this.talkBalloon, this.duration, Vector3.Scale (this.mScale, this.small));
		    tween.method = UITweener.Method.EaseInOut;
		    tween = null;

		    yield return new WaitForSeconds (0.08f);
		    tween = TweenScale.Begin (this.talkBalloon, this.duration, Vector3.Scale (this.mScale, this.big));
		    tween.method = UITweener.Method.EaseInOut;
		    tween = null;

		    yield return new WaitForSeconds (0.1f);
		    tween = TweenScale.Begin (this.talkBalloon, this.duration, Vector3.Scale (this.mScale, this.middle));
		    tween.method = UITweener.Method.EaseInOut;
		    tween = null;
        }
    }
}
