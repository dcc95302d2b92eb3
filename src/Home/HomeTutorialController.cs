/*
 * Home screen tutorial hooks: the Show...Button methods forward to the matching tutorial on the
 * main menu. CheckHomeGuidePattern reads menu_ballon_type from the home API response. For values 1
 * to 3 it detaches tutorial balloons and calls CreateBalloon, which instantiates the prefab under
 * this object at a fixed offset and shows one of its three child guides. ActiveBalloon and
 * InactiveBalloon toggle the balloon last created, and ShowSubTutorial opens a web view page for
 * one sub-tutorial id.
 */
using UnityEngine;

namespace Home
{
    public class HomeTutorialController : MonoBehaviour
    {
        [Header("Prefab")]
        [SerializeField]
        private GameObject balloonPrefab;
        private GameObject balloonObject;
        /// <summary>
        /// Its values equal the response values 1 to 3, but CheckHomeGuidePattern switches on the
        /// raw int and passes the enum member explicitly.
        /// </summary>
        private enum MenuBalloonType
        {
            NONE			= 0,
            STORY			= 1,
            TRAINING		= 2,
            BOSS			= 3
        }
        /// <summary>
        /// ガチャチュートリアルを立ち上げる
        /// </summary>
        public void ShowGachaTutorialButton()
        {
            HomeUnit.homeUnit.Controller.mainMenu.ShowGachaTutorial();
        }

        /// <summary>
        /// デッキチュートリアルを立ち上げる
        /// </summary>
        public void ShowDeckTutorialButton()
        {
            HomeUnit.homeUnit.Controller.mainMenu.ShowMemberTutorial();
        }

        /// <summary>
        /// ストーリーチュートリアルを立ち上げる
        /// </summary>
        public void ShowStoryTutorialButton()
        {
            HomeUnit.homeUnit.Controller.mainMenu.ShowStoryTutorial();
        }

        /// <summary>
        /// ミッションチュートリアルを立ち上げる
        /// </summary>
        public void ShowMissionTutorialButton()
        {
            HomeUnit.homeUnit.Controller.mainMenu.ShowMissionTutorial();
        }

        public void CheckHomeGuidePattern()
        {
            int balloonPattern = HomeUnit.homeUnit.homeApiResponse.menu_ballon_type;
            switch (balloonPattern)
            {
            // 0 and unknown values leave existing balloons untouched; STORY and BOSS share the
            // offset (-90, -240), while TRAINING uses (-55, -400).
            case 0:
                break;
            case 1:
                Tutorial.TutorialBalloon.DetachAll ();
                CreateBalloon (MenuBalloonType.STORY, -90, -240);
                break;
            case 2:
                Tutorial.TutorialBalloon.DetachAll ();
                CreateBalloon (MenuBalloonType.TRAINING, -55, -400);
                break;
            case 3:
                Tutorial.TutorialBalloon.DetachAll ();
                CreateBalloon (MenuBalloonType.BOSS, -90, -240);
                break;
            default:
                break;
            }
        }
        /// <summary>
        /// サブチュートリアルを表示する
        /// </summary>
        public void ShowSubTutorial(int subTutorial)
        {
            switch(subTutorial){
        // Only this id does anything: the page URL carries a PlayerPrefs string and the platform
        // ID as query parameters.
        case 14105:
            string url = string.Format ("https://game.example/webview/page.php?tf=tutorial_home&ns={0}&pfid={1}", 
                System.Convert.ToString (PlayerPrefs.GetString ("dlap_uid")), 
                System.Convert.ToString (PlatformPlugin.GetPlatformID ()));
            PopupUtility.ShowWebViewPopup (url, true, null, null);
                break;
            default:
                break;
            }
        }
        private void CreateBalloon(MenuBalloonType type, int offsetX = 0 ,int offsetY = 0)
        {
            if (balloonObject != null) {
                balloonObject = null;
            }

            // Instantiated through the InstatiateController singleton, then parented to this
            // object with its scale reset to 1 and the offset used as its local position.
            balloonObject = SingletonBehaviour<InstatiateController>.Instance.Instantiate(balloonPrefab);
            balloonObject.transform.parent = this.gameObject.transform;
            balloonObject.transform.localScale = new Vector3(1,1,1);
            balloonObject.transform.localPosition = new Vector3(offsetX,offsetY,0);
            // The prefab must have children named startStory, playTraining and playBossBattle; if
            // one is missing, the .gameObject access throws.
            GameObject storyObj = balloonObject.transform.FindChild("startStory").gameObject;
            GameObject trainingObj = balloonObject.transform.FindChild("playTraining").gameObject;
            GameObject bosstObj = balloonObject.transform.FindChild("playBossBattle").gameObject;
            // Exactly one child is shown for each type; the default branch hides all three.
            switch(type){
            case MenuBalloonType.STORY:
                storyObj.SetActive(true);
                trainingObj.SetActive(false);
                bosstObj.SetActive(false);
                break;
            case MenuBalloonType.TRAINING:
                storyObj.SetActive(false);
                trainingObj.SetActive(true);
                bosstObj.SetActive(false);
                break;
            case MenuBalloonType.BOSS:
                storyObj.SetActive(false);
                trainingObj.SetActive(false);
                bosstObj.SetActive(true);
                break;
            default:
                storyObj.SetActive(false);
                trainingObj.SetActive(false);
                bosstObj.SetActive(false);
                break;
            }
        }


        /// <summary>
        /// 吹き出し表示
        /// </summary>
        public void ActiveBalloon(){
            // Both toggles do nothing until CreateBalloon has run.
            if (balloonObject == null) {
                return;
            }
            balloonObject.SetActive (true);
        }
        /// <summary>
        /// 吹き出し非表示
        /// </summary>
        public void InactiveBalloon(){
            if (balloonObject == null) {
                return;
            }
            balloonObject.SetActive (false);
        }
    }
}
