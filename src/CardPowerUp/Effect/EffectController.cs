/*
 * Runs the card power-up presentation from the shared Data in DataPool. Start fills labels and
 * gauge fractions, queues the animation steps, loads card textures and fades in, then hands
 * control to sequencer, which starts each queued step as a coroutine and waits for it to end.
 * While a skippable step runs a skip tap area is shown; OnSkip stops that step, calls its handler
 * to jump to the step's end state, and restarts sequencer on the steps still queued. Sounds are
 * cued by activating and deactivating objects. When the queue is empty the go-next tap area
 * appears, and OnTapGoNext fades out and destroys this object.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

namespace CardPowerUp.Effect
{
    public class EffectController : MonoBehaviour
    {
        const string _matCardPrefabPath = "CardEffect_MatCard";
        /// <summary>
        /// Holds the UI camera's event mask while input is locked after a skip; null means
        /// unlocked. Being static, one value is shared by every EffectController instance. OnSkip
        /// saves the mask only when none is held, so repeated taps within the lock don't store the
        /// zeroed mask.
        /// </summary>
        static int? defaultLayerMask = null;

        /// <summary>
        /// Camera whose event mask OnSkip zeroes to block taps. Awake finds it by hierarchy path
        /// and falls back to any UICamera in the scene.
        /// </summary>
        private UICamera  uiCamera;

        //Delegate
        public delegate void CustomEvenHandler();

        //Event
        public static event CustomEvenHandler OnComplete;


        //-- Reference --
        private Coroutine _EffectMainTask;

        /// <summary>
        /// Pending steps in play order. SetTask fills it once and sequencer removes each step as it
        /// starts it, so after a skip only steps not yet begun remain.
        /// </summary>
        private Queue<S_EffectTask> _EffectTaskStats;
        private bool _isSkiped;

        public UIGrid _Grid;
        public UIPanel _PanelCard;
        public UIPanel _PanelBG;

        [Header("タップ")]
        public GameObject _tapScreen_GoNext;
        public GameObject _tapScreen_Skip;

        [Header("カード")]
        public GameObject _Card;
        public MeshRenderer _Card_Front;
        public MeshRenderer _Card_Back;

        [Header("素材カードのルート")]
        public GameObject _MaterialCardPanel;

        [Header("素材カードの着地点")]
        public Transform _moveGoal_L;
        public Transform _moveGoal_C;
        public Transform _moveGoal_R;

        [Header("経験値ゲージ")]
        public UISlider _Gage;
        /// <summary>
        /// Gauge fill fractions in 0..1, computed by SetParams from experience over its maximum.
        /// The gauge is set to the before value first, and the first level-step tween starts from
        /// it.
        /// </summary>
        public float _Gage_before;
        public float _Gage_after;

        //Level up
        public bool _isLevelUp = false;

        //Skill Level Up
        public bool _isSkillLevelUp = false;
        /// <summary>
        /// Set by LevelUpAnimation after its own gauge tweens have run. The closing call to
        /// LevelUpAnimation_Skiped then leaves the gauge where the animation put it instead of
        /// snapping it.
        /// </summary>
        private bool _isFinishGageAnimation = false;

        [Header("LevelUp成功後要素")]
        public GameObject _LevelUpRoot;
        public GameObject _LevelUpImg;
        public GameObject _LevelUpBase;
        public GameObject _particleLevelUp;

        [Header("Skill Level Up関連")]
        public GameObject _SkillLevelUpImageRoot;
        public GameObject _particle_Thunder;
        public GameObject _particle_BackLight;
        public GameObject _Img_Skill;
        public GameObject _Img_SkillLevelUp;
        public GameObject _Img_SkillLevelUpBase;
        public GameObject _kiraRoot;

        [Header("パラメーターパネル")]
        public GameObject _AfterParamPanel;

        [Header("パラメーター")]
        public GameObject _levelAfter_Root;
        public GameObject _levelAfter_Anim;
        public UILabel _label_Lv_before;
        public UILabel _label_Lv_after;

        public UILabel _label_HP_before;
        public UILabel _label_HP_after;
        public GameObject _Arrow_HP;

        public UILabel _label_Pow_before;
        public UILabel _label_Pow_after;
        public GameObject _Arrow_Pow;

        public UILabel _label_Tec_before;
        public UILabel _label_Tec_after;
        public GameObject _Arrow_Tec;

        public UILabel _label_Spd_before;
        public UILabel _label_Spd_after;
        public GameObject _Arrow_Spd;

        public GameObject _AfterSkillLevelRoot;
        public UILabel _label_SkillName;
        public UILabel _label_SkillLv_before;
        public UILabel _label_SkillLv_after;
        public GameObject _AfterSkillLevelAnim;

        public GameObject _SubTitle_01;

        [Header("カード回転アニメーションパラメーター")]
        public float _cardRotateSpeed;

        [Header("全画面マスク")]
        public GameObject _MaskAll;
        /// <summary>
        /// Latches on the first go-next tap, so further taps during the fade-out can't start a
        /// second fade or a second destroy.
        /// </summary>
        private bool _isFadeOut = false;

        /// <summary>
        /// These objects are switched on to cue a sound and off again afterwards. With an
        /// OnEnable-driven player such as EffectAudioData, re-activating the object is what replays
        /// the sound.
        /// </summary>
        [Header("SE")]
        public GameObject _card_se01;
        public GameObject _card_se02;
        public GameObject _card_se03;
        public GameObject _card_se04;
        public GameObject _card_se05;
        public GameObject _card_se06;
        public GameObject _card_se07;
        public GameObject _card_se08;
        //###### Procedure Member ######
        private Transform _init_CardTrans;
        /// <summary>
        /// Copy of the step sequencer is running. Its task handle is filled in after dequeue so
        /// OnSkip can stop that coroutine and call its skip handler.
        /// </summary>
        private S_EffectTask _currentTask;
        enum E_EFFECT_STEP
        {
            CardAnimations,
            LevelUp,
            SkillLevelUp,

        }

        //###### Structure ######
        struct S_EffectTask
        {
            public E_EFFECT_STEP step;
            public IEnumerator task_core;
            public Coroutine task;
            public System.Action task_skiped;
            public bool can_skip;

            public S_EffectTask(E_EFFECT_STEP k_step, IEnumerator k_task_core, System.Action k_task_skiped, bool k_can_skip)
            {
                step = k_step;
                task_core = k_task_core;
                // Stays null until sequencer starts the step; OnSkip treats null as nothing
                // running yet.
                task = null;
                task_skiped = k_task_skiped;
                can_skip = k_can_skip;
            }
        }

        /// <summary>ステータスをセット</summary>
        private void SetParams()
        {
            DataPool _data_pool = DataPool.Singleton();
            _label_Lv_before.text = string.Format(ExternalTextController.Instance.GetText("cardpowerup_template_lv"), _data_pool._Data._level_before);
            _label_Lv_after.text = string.Format(ExternalTextController.Instance.GetText("cardpowerup_template_lv"), _data_pool._Data._level_after);

            _label_HP_before.text = (_data_pool._Data._hp_before + _data_pool._Data._hp_buff).ToString();
            _label_HP_after.text = (_data_pool._Data._hp_after + _data_pool._Data._hp_buff).ToString();

            _label_Pow_before.text = (_data_pool._Data._pow_before + _data_pool._Data._pow_buff).ToString();
            _label_Pow_after.text = (_data_pool._Data._pow_after + _data_pool._Data._pow_buff).ToString();

            _label_Tec_before.text = (_data_pool._Data._tec_before + _data_pool._Data._tec_buff).ToString();
            _label_Tec_after.text = (_data_pool._Data._tec_after + _data_pool._Data._tec_buff).ToString();

            _label_Spd_before.text = (_data_pool._Data._spd_before + _data_pool._Data._spd_buff).ToString();
            _label_Spd_after.text = (_data_pool._Data._spd_after + _data_pool._Data._spd_buff).ToString();

            _label_SkillName.text = _data_pool._Data._skillName;

            string skillLevelBefore = string.Empty;
            // A skill level of 0 shows the no-skill-level text instead of a formatted level. The
            // after label is always the bare number.
            if (_data_pool._Data._skillLevel_before == 0)
            {
                skillLevelBefore = ExternalTextController.Instance.GetText("cardpowerup_label_no_skill_level");
            }
            else
            {
                skillLevelBefore = string.Format(ExternalTextController.Instance.GetText("cardpowerup_label_template_skill_lv"), _data_pool._Data._skillLevel_before);
            }
            _label_SkillLv_before.text = skillLevelBefore;
            _label_SkillLv_after.text = _data_pool._Data._skillLevel_after.ToString();

            if(_data_pool._Data._level_before < _data_pool._Data._level_after)
            {
                _isLevelUp = true;
            }

            if (_data_pool._Data._skillLevel_before < _data_pool._Data._skillLevel_after)
            {
                _isSkillLevelUp = true;
            }

            // Experience over its maximum, clamped to 0..1: 30 of 120 gives 0.25. A zero maximum
            // with positive experience divides to infinity, which clamps to 1.
            _Gage_before = Mathf.Clamp01((float)_data_pool._Data._exp_before / (float)_data_pool._Data._exp_before_max);
            _Gage_after = Mathf.Clamp01((float)_data_pool._Data._exp_after / (float)_data_pool._Data._exp_after_max);
            _Gage.value = _Gage_before;
        }

        /// <summary>テクスチャーをセット</summary>
        private IEnumerator SetTexture()
        {
            // Starts the image loads for the front (the card before the power-up), the back and
            // one thumbnail per material slot, then waits half a second before the fade-in.
            Data _data = DataPool.Singleton()._Data;
            EffectManager _manager = EffectManager.Singleton();

            var image_loader = SingletonBehaviour<ImageLoader>.Instance;

            image_loader.LoadCardImage(ImageLoader.CardImageType.CARD_LARGE, this._Card_Front, _data._baseCardId_before, null);
            image_loader.LoadGeneralImage(this._Card_Back, ExternalTextController.Instance.GetText("cardpowerup_label_card_back_path"), null, ImageLoader.SaveDirectoryType.PERSISTENT);
            //素材カードのテクスチャ読み込み
            UIGrid matCardParent =  _MaterialCardPanel.GetComponent<UIGrid>();
            var children = matCardParent.GetChildList();
            for(int i = 0; i < children.Count; ++i)
            {
                // Slot i gets the i-th material id. With 5 slots and 3 ids, slots 0 to 2 load and
                // slots 3 to 4 are hidden, and Reposition then closes the gaps in the grid.
                if(i <= (_data._matCardIdList.Count - 1))
                {
                    image_loader.LoadCardImage(ImageLoader.CardImageType.THUMB_SQUARE, children[i].gameObject.GetComponentInChildren<UITexture>(), _data._matCardIdList[i], null);
                }
                else
                {
                    children[i].gameObject.SetActive(false);
                }
            }
            matCardParent.Reposition();
            yield return new WaitForSeconds(0.5f);
        }
        private void SetInitParams()
        {
            _init_CardTrans = _Card.transform;
        }

        /// <summary>演出するタスクのセット</summary>
        private void SetTask()
        {
            // Steps run in this order: card and material animation, experience and level, the
            // optional skill level-up, then the parameter panel. Creating the iterators here
            // doesn't run them; sequencer starts each one. The first two can be skipped and carry
            // a handler that applies their final state.
            _EffectTaskStats.Enqueue(new S_EffectTask(E_EFFECT_STEP.CardAnimations, CardAnimation(), CardAnimation_Skiped, true));
			_EffectTaskStats.Enqueue(new S_EffectTask(E_EFFECT_STEP.LevelUp, LevelUpAnimation(), LevelUpAnimation_Skiped, true));
        	// Queued only when SetParams has flagged a skill level-up, which is why SetParams must
        	// run first. Steps without a skip handler are marked not skippable, so sequencer hides
        	// the skip tap area while they run.
        	if (_isSkillLevelUp)
            	_EffectTaskStats.Enqueue(new S_EffectTask(E_EFFECT_STEP.SkillLevelUp, SkillLevelUpAnimation(), null, false));
			_EffectTaskStats.Enqueue(new S_EffectTask(E_EFFECT_STEP.SkillLevelUp, PanelActive(), null, false));
        }

        /// <summary> パネルをアクティブに </summary>
        private IEnumerator PanelActive()
        {
            // Final step: reveals the parameter panel and subtitle, then holds half a second
            // before sequencer shows the go-next tap area.
            this._AfterParamPanel.SetActive(true);
            this._SubTitle_01.SetActive(true);
            yield return new WaitForSeconds(0.5f);
        }
        void Awake()
        {
            // The queue must exist before Start, which fills it through SetTask.
            this._EffectTaskStats = new Queue<S_EffectTask>();

            var obj_cameraUI = GameObject.Find("UI Root/Camera(UI)");
            if (obj_cameraUI != null)
            {
                this.uiCamera = obj_cameraUI.GetComponent<UICamera>();
            } else
            {
                this.uiCamera = FindObjectOfType<UICamera>();
            }
        }

		private IEnumerator Start()
        {
            // Order matters: SetParams sets the flags that SetTask reads, and textures load before
            // the screen fades in. sequencer is started without waiting on it, so Start returns
            // while the steps play.
            SetInitParams();

            SetParams();
            SetTask();

            yield return StartCoroutine(SetTexture());

			//ここから演出スタート
            yield return StartCoroutine(FadeInAll());
            _tapScreen_Skip.SetActive(true);
			yield return new WaitForSeconds(0.5f);
            StartCoroutine(sequencer());
        }

        /// <summary>コンポーネント破棄時の処理</summary>
        void OnDestroy()
        {
			// Stops iTween animations on the card, the level-up image and this object so none keep
			// updating after destruction. Unity's overloaded null check skips objects already
			// destroyed.
			if(_Card)
			{
				iTween.Stop(_Card);
			}
			if(_LevelUpImg)
			{
				iTween.Stop(_LevelUpImg);
			}
            iTween.Stop(gameObject);
        }

        /// <summary>
        /// 実行するタスクを順次実行。
        /// 実行したイベントはキューから削除していく。
        /// 次のイベントの開始は前のが終了した時點となる。
        /// </summary>
        private IEnumerator sequencer()
        {
            // Each pass takes the next step, starts it and stores the handle in _currentTask for
            // OnSkip. It shows the skip tap area only for skippable steps, then waits for the step
            // to end before taking the next. OnSkip restarts this loop, which carries on with
            // whatever is still queued.
            while (_EffectTaskStats.Count > 0)
            {
                this._currentTask = this._EffectTaskStats.Dequeue();
                this._currentTask.task = this.StartCoroutine(this._currentTask.task_core);

                if (this._currentTask.can_skip)
                {
                    this._tapScreen_Skip.SetActive(true);
                } else
                {
                    this._tapScreen_Skip.SetActive(false);
                }

                yield return this._currentTask.task;
            }

            // With the queue empty, the only way forward is the go-next tap.
            this._tapScreen_Skip.SetActive(false);
            this._tapScreen_GoNext.SetActive(true);
            yield return null;
		}

        /// <summary>演出開始</summary>
        private IEnumerator EffectStart()
        {
			yield return new WaitForSeconds(0.5f);
            yield return StartCoroutine(CardAnimation());
			yield return StartCoroutine(LevelUpAnimation());
			yield return StartCoroutine(SkillLevelUpAnimation());

            _tapScreen_Skip.SetActive(false);
            _tapScreen_GoNext.SetActive(true);
		}

        /// <summary>次へ</summary>
        public void OnTapGoNext()
        {
            if(_isFadeOut)
            {
                return;
            }
            _isFadeOut = true;
            StartCoroutine(OnTapGoNext_core());
        }

        private IEnumerator OnTapGoNext_core()
        {
            // The fade to the full-screen mask finishes before the object is destroyed, so the
            // removal happens behind it.
            yield return StartCoroutine(FadeOutAll());
            GoNext();
        }

        /// <summary> スキップ </summary>
        public void OnSkip()
        {
            // Blocks UI input for one second by zeroing the camera's event mask, so rapid taps
            // can't skip several steps at once. The original mask is stored only when none is
            // already held.
            if (!defaultLayerMask.HasValue)
            {
                defaultLayerMask = (int)this.uiCamera.eventReceiverMask;
                this.uiCamera.eventReceiverMask = 0;
            }
            this.Invoke("Unlock", 1f);

            // No step has been started yet, so there is nothing to stop.
            if (this._currentTask.task == null)
            {
                return;
            }

            // Stops the step and every running iTween, then lets the step's handler apply its end
            // state before a fresh sequencer starts the next step.
            this.StopCoroutine(this._currentTask.task);
            iTween.Stop();
            
            this._currentTask.task_skiped();
            
            this.StartCoroutine(this.sequencer());
        }

        private void Unlock()
        {
            // Restores the saved mask and clears it, so the next skip can save it again.
            this.uiCamera.eventReceiverMask = (LayerMask)defaultLayerMask.Value;
            defaultLayerMask = null;
        }

        /// <summary>スキップ処理</summary>
        private void OnSkip_core()
        {
            //タスクを止める
            StopCoroutine(_EffectMainTask);
            iTween.Stop();
            StartCoroutine(SkipAll());
        }

        private IEnumerator SkipAll()
        {
            // Jumps the whole presentation to its final look behind the mask. It fades out, resets
            // the card's scale, rotation, colors and shader flag, and shows whichever level and
            // skill results apply. It centers the parameter panel, hides every effect and the
            // material cards, sets the gauge to its final fill, then fades back in.
            yield return StartCoroutine(FadeOutAll());
            _Card.transform.localScale = Vector3.one;
            _Card.transform.localRotation = Quaternion.identity;
            _Card_Front.GetComponent<Renderer>().material.SetColor("_Color", new Color(1, 1, 1, 1));
            _Card_Back.GetComponent<Renderer>().material.SetColor("_Color", new Color(1, 1, 1, 1));
            _Card_Front.GetComponent<Renderer>().material.SetFloat("_AnimStart", 0f);

            _tapScreen_GoNext.SetActive(true);

            if (_isLevelUp)
            {
                _levelAfter_Root.SetActive(true);
            }
            if (_isSkillLevelUp)
            {
                _AfterSkillLevelRoot.SetActive(true);
            }
            else
            {
                _AfterSkillLevelRoot.SetActive(false);
            }

            // Removing the panel's position tween keeps it from moving the panel again after x is
            // set to 0 below.
            Destroy(_AfterParamPanel.GetComponent<TweenPosition>());
            Vector3 _pos = _AfterParamPanel.transform.localPosition;
            _AfterParamPanel.transform.localPosition = new Vector3(0 ,_pos.y ,_pos.z);

            if (_particleLevelUp != null)
            {
                _particleLevelUp.SetActive(false);
            }

            _LevelUpRoot.SetActive(false);

            if (_particle_BackLight != null)
            {
                _particle_BackLight.SetActive(false);
            }

            if (_particle_Thunder != null)
            {
                _particle_Thunder.SetActive(false);
            }

            _SkillLevelUpImageRoot.SetActive(false);
            _tapScreen_Skip.SetActive(false);

            _MaterialCardPanel.SetActive(false);
            _Gage.value = _Gage_after;

            StartCoroutine(FadeInAll());
        }

        #region 演出のタスク部分
        /// <summary>アニメーション演出</summary>
        private IEnumerator LevelUpAnimation()
        {
            // Animates the experience gauge and, on a level-up, counts the level label up one
            // level at a time. Example: level 5 to 8 with a final fill of 0.4. The gauge fills to
            // 1 and the label shows 6; two loop passes refill it and show 7 and 8; then it fills
            // from 0 to 0.4.
            Data _data = DataPool.Singleton()._Data;

            //ゲージを上げていく
            if((_data._level_after - _data._level_before) >= 1)
            {
                iTween.ValueTo(gameObject, iTween.Hash(
                    "from", _Gage_before,
                    "to", (int)1,
                    "time", 1,
                    "onupdate", "SetGageValue"));
            }
            else
            {
                iTween.ValueTo(gameObject, iTween.Hash(
                    "from", _Gage_before,
                    "to", _Gage_after,
                    "time", 1,
                    "onupdate", "SetGageValue"));
            }

            yield return new WaitForSeconds(1f);

            //レベルアップが成功していたらレベルアップのエフェクトを出す
            if (_isLevelUp)
            {

                _particleLevelUp.SetActive(true);
                _LevelUpRoot.SetActive(true);
                _LevelUpImg.SetActive(true);
                iTween.ScaleFrom(_LevelUpImg, iTween.Hash(
                        "time", .7f,
                        "scale", new Vector3(30f, 30f, 1),
                        "easetype", iTween.EaseType.easeOutBounce
                    ));
                _card_se05.SetActive(true);
                yield return new WaitForSeconds(0.7f);
                _card_se05.SetActive(false);

                // Increments the shared Data in place, so _level_before now tracks the level
                // shown. The skip handler writes _level_after, so the final label is right on
                // either path.
                _data._level_before++;
                _label_Lv_after.text = System.Convert.ToString(_data._level_before);
                _levelAfter_Root.SetActive(true);

                Vector3 _pos = _LevelUpImg.transform.localPosition;

                //レベルが2以上上がる場合
                if((_data._level_after - _data._level_before) >= 1)
                {
                    // After the first increment this is the number of levels still to count. A
                    // single-level gain gives 0 and skips the loop.
                    int maxGageCount = _data._level_after - _data._level_before;

                    // Each extra level refills the gauge faster. The refill time drops by 0.05 per
                    // pass starting from 0.45 and stops shrinking once it is no longer above 0.1.
                    float countParTime = 0.05f;
                    float nowGageTime = 0.5f;
                    for (int i = 0; i < maxGageCount; i++)
                    {
                        if(nowGageTime > 0.1f)
                        {
                            nowGageTime -= countParTime;
                        }

                        iTween.ValueTo(gameObject, iTween.Hash(
                        "from", 0,
                        "to", (int)1,
                        "time", nowGageTime,
                        "onupdate", "SetGageValue"));

                        yield return new WaitForSeconds(0.5f);
                        iTween.MoveTo(_LevelUpImg, iTween.Hash(
                            "time", 0.3f,
                            "y", _pos.y + 60f,
                            "islocal", true,
                            "easetype", iTween.EaseType.easeOutElastic
                        ));

                        iTween.PunchScale(_LevelUpImg, iTween.Hash(
                                "amount", new Vector3(5f, 0.3f, 1),
                                "time", 0.5f
                            ));
                        _card_se05.SetActive(true);

                        TweenScale Anim_L = _levelAfter_Anim.GetComponent<TweenScale>();
                        Anim_L.enabled = true;
                        _data._level_before++;
                        _label_Lv_after.text = System.Convert.ToString(_data._level_before);
                        Anim_L.ResetToBeginning();
                        //レベルアップアニメーション

                        yield return new WaitForSeconds(0.01f);
                        iTween.MoveTo(_LevelUpImg, iTween.Hash(
                            "time", 0.3f,
                            "y", _pos.y,
                            "islocal", true,
                            "easetype", iTween.EaseType.easeOutElastic
                        ));
                        yield return new WaitForSeconds(0.5f);
                        _card_se05.SetActive(false);
                    }
                }
                //端数分のゲージ演出
                if (_Gage_after < 1f)
                {
                    // Remaining partial fill. When the final fraction is already 1, the gauge
                    // stays full from the last refill.
                    iTween.ValueTo(gameObject, iTween.Hash(
                    "from", (int)0,
                    "to", _Gage_after,
                    "time", 1,
                    "onupdate", "SetGageValue"));
                }
                yield return new WaitForSeconds(0.5f);
                _isFinishGageAnimation = true;
                _LevelUpRoot.SetActive(false);
                _particleLevelUp.SetActive(false);
                // Reuses the skip handler as the normal ending, so both paths leave the same final
                // level label and hidden effects.
                this.LevelUpAnimation_Skiped();
            }
        }

        /// <summary>アニメーションスキップ</summary>
        private void LevelUpAnimation_Skiped()
        {
            // End state of the level step: hides its effects, shows the target level, and snaps
            // the gauge to the final fill unless the animation already finished it.
            _LevelUpRoot.SetActive(false);
            _particleLevelUp.SetActive(false);
            if(_isLevelUp)
            {
                _levelAfter_Root.SetActive(true);
                _label_Lv_after.text = DataPool.Singleton()._Data._level_after.ToString();
            }
            if(!_isFinishGageAnimation)
            {
                _Gage.value = _Gage_after;
            }
            _tapScreen_Skip.SetActive(false);
        }

        /// <summary>カードアニメーション</summary>
        private IEnumerator CardAnimation()
        {
            // Plays the material-card dissolve, flies the cards to the landing points while fading
            // them, then shakes the main card and plays its burst shader. It ends by applying the
            // end state through CardAnimation_Skiped. Only active material cards under this object
            // are collected, so slots hidden by SetTexture are left out.
            MaterialCardController[] _children = transform.GetComponentsInChildren<MaterialCardController>();

            _card_se01.SetActive(true);

            //スクリーン側のシェーダーの座標パラメータの初期化
            float timer = 0.0f;

            // シェーダーの座標パラメータをクリアして、素材カード消滅用のエフェクトにつなげる。

            // エフェクトの初期化
            while (timer <= 0.7f)
            {
                // The inner loop yields after each card, so one card is updated per frame and the
                // shared timer advances once per card. With 3 cards, each card's _Timer changes
                // every third frame until the timer passes 0.7.
                foreach (MaterialCardController _child in _children)
                {
                    _child.GetComponentInChildren<UITexture>().drawCall.dynamicMaterial.SetFloat("_AnimStart", 1);
                    _child.GetComponentInChildren<UITexture>().drawCall.dynamicMaterial.SetFloat("_Timer", timer);
                    timer += Time.deltaTime;
                    yield return null;
                }
            }

            // エフェクトの座標パラメータをクリアして、以下の演出に繋げる
            foreach (MaterialCardController _child in _children)
            {
                _child.GetComponentInChildren<UITexture>().drawCall.dynamicMaterial.SetFloat("_AnimStart", 0);
            }

            yield return new WaitForSeconds(1f);
            _card_se01.SetActive(false);
            _card_se02.SetActive(true);
            //素材カード場面
            int _count = 0;
            foreach (MaterialCardController _child in _children)
            {
                TweenAlpha _alpha = ((MaterialCardController)_child).transform.GetComponentInChildren<UITexture>().gameObject.AddComponent<TweenAlpha>();
                _alpha.from = 1f;
                _alpha.to = 0f;
                _alpha.duration = 0.4f;

                //3枚一構
                int _cnt = (_count + 1) % 3;

                TweenTransform _trans = ((MaterialCardController)_child).gameObject.AddComponent<TweenTransform>();
                _trans.from = ((MaterialCardController)_child).gameObject.transform;
                // Landing point by 1-based position: 1–2 left, 3 center, 4–5 right, 6–7 left, 8
                // center, 9 and beyond right.
                int _num = _count + 1;
                //上段
                if (_num <= 5)
                {
                    if (_num < 3)
                    {
                        _trans.to = _moveGoal_L;
                    }
                    else if (_num > 3)
                    {
                        _trans.to = _moveGoal_R;
                    }
                    else
                    {
                        _trans.to = _moveGoal_C;
                    }
                }
                //最終段
                else if (_num < 8)
                {
                    _trans.to = _moveGoal_L;
                }
                else if (_num > 8)
                {
                    _trans.to = _moveGoal_R;
                }
                else
                {
                    _trans.to = _moveGoal_C;
                }
                _count++;
                yield return null;
            }
            // The stat arrows and label styles change while the cards are still flying.
            StateUpdate();

            yield return new WaitForSeconds(0.7f);
            _card_se02.SetActive(false);
            _card_se03.SetActive(true);
            //カードの吸い込まれエフェクト。
            iTween.ShakePosition(_Card, iTween.Hash(
                "x", 0.05f,
                "y", 0.05f,
                "time", 0.5f,
                "ignoretimescale", true));
            yield return new WaitForSeconds(0.5f);
            _card_se03.SetActive(false);
            _card_se04.SetActive(true);

            //カードから爆発するエフェクトの開始
            _Card_Front.GetComponent<Renderer>().material.SetFloat("_AnimStart", 1f);
            _Card_Back.GetComponent<Renderer>().material.SetFloat("_AnimStart", 1f);

            //カードから爆発するエフェクトの終了
            timer = 0.0f;
            // Drives the burst shader on both faces for half a second from elapsed frame time,
            // then clears its flag.
            while (timer < 0.5f)
            {
                _Card_Front.GetComponent<Renderer>().material.SetFloat("_Timer", timer);
                _Card_Back.GetComponent<Renderer>().material.SetFloat("_Timer", timer);
                timer += Time.deltaTime;
                yield return null;
            }
            // エフェクトパラメータのクリア
            _Card_Front.GetComponent<Renderer>().material.SetFloat("_AnimStart", 0f);
            _Card_Back.GetComponent<Renderer>().material.SetFloat("_AnimStart", 0f);
            _card_se04.SetActive(false);

            CardAnimation_Skiped();
        }

        /// <summary>
        /// ステータスを更新
        /// </summary>
        private void StateUpdate()
        {
            #region param
            // An unchanged stat hides its arrow and draws the after label in plain black; a
            // changed stat shows its arrow. Raw values are compared, which matches the labels
            // because the same buff is added to both sides. The skill result row is shown or
            // hidden from the skill level-up flag.
            Data _data = DataPool.Singleton()._Data;

            //カードのパラメータ、ステータスを更新
            if (_data._hp_before == _data._hp_after)
            {
                _label_HP_after.effectStyle = UILabel.Effect.None;
                _label_HP_after.color = Color.black;
                _Arrow_HP.SetActive(false);
            }
            else
            {
                _Arrow_HP.SetActive(true);
            }

            if (_data._pow_before == _data._pow_after)
            {
                _label_Pow_after.effectStyle = UILabel.Effect.None;
                _label_Pow_after.color = Color.black;
                _Arrow_Pow.SetActive(false);
            }
            else
            {
                _Arrow_Pow.SetActive(true);
            }

            if (_data._tec_before == _data._tec_after)
            {
                _label_Tec_after.effectStyle = UILabel.Effect.None;
                _label_Tec_after.color = Color.black;
                _Arrow_Tec.SetActive(false);
            }
            else
            {
                _Arrow_Tec.SetActive(true);
            }

            if (_data._spd_before == _data._spd_after)
            {
                _label_Spd_after.effectStyle = UILabel.Effect.None;
                _label_Spd_after.color = Color.black;
                _Arrow_Spd.SetActive(false);
            }
            else
            {
                _Arrow_Spd.SetActive(true);
            }

            if (_isSkillLevelUp)
            {
                _AfterSkillLevelRoot.SetActive(true);
            }
            else
            {
                _AfterSkillLevelRoot.SetActive(false);
            }
            #endregion
        }
        #endregion

        /// <summary>カードアニメーションスキップ</summary>
        private void CardAnimation_Skiped()
        {
                //カードのエフェクト消去
                _Card_Front.GetComponent<Renderer>().material.SetFloat("_AnimStart", 0);
                _Card_Back.GetComponent<Renderer>().material.SetFloat("_AnimStart", 0);
                // End state of the card step: card shader flags off, position reset from
                // _init_CardTrans with no rotation, every still-active material card hidden, and
                // the stat display updated. CardAnimation also ends by calling this, so both paths
                // match.
                _Card.transform.localPosition = _init_CardTrans.localPosition;
                _Card.transform.localRotation = Quaternion.identity;

                //素材カードを非表示に
                MaterialCardController[] _children = transform.GetComponentsInChildren<MaterialCardController>();
                if(_children.Length > 0)
                {
                    foreach (MaterialCardController _child in _children)
                    {
                        _child.gameObject.SetActive(false);
                    }
                }

            StateUpdate();
        }

        /// <summary>スキルレベルアップ演出</summary>
        private IEnumerator SkillLevelUpAnimation()
        {
            // Returns at once, with the skill result row hidden, when no skill level-up was
            // flagged.
            if (!_isSkillLevelUp)
            {
                _AfterSkillLevelRoot.SetActive(false);
                yield break;
            }
            // Adds half a second of lead-in while the parameter panel is not yet shown.
            if(!_AfterParamPanel.activeSelf)
            {
                yield return new WaitForSeconds(0.5f);
            }

            _particle_BackLight.SetActive(true);
            _particle_Thunder.SetActive(true);

            _card_se06.SetActive(true);

            yield return new WaitForSeconds(1f);
            _card_se06.SetActive(false);
            _SkillLevelUpImageRoot.SetActive(true);
            _Img_Skill.SetActive(true);

            iTween.ShakePosition(_Card, iTween.Hash(
                "x", 0.01f,
                "y", 0.02f,
                "time", 0.3f,
                "ignoretimescale", true));

            _kiraRoot.SetActive(true);

            yield return new WaitForSeconds(1f);

            // The skill banner images fade out over 0.7s. The skill level result's scale tween
            // starts 0.4s later.
            TweenAlpha _alpha_02 = _Img_Skill.AddComponent<TweenAlpha>();
            _alpha_02.from = 1f;
            _alpha_02.to = 0f;
            _alpha_02.duration = 0.7f;

            TweenAlpha _alpha_03 = _Img_SkillLevelUp.AddComponent<TweenAlpha>();
            _alpha_03.from = 1f;
            _alpha_03.to = 0f;
            _alpha_03.duration = 0.7f;

            TweenAlpha _alpha_04 = _Img_SkillLevelUpBase.AddComponent<TweenAlpha>();
            _alpha_04.from = 1f;
            _alpha_04.to = 0f;
            _alpha_04.duration = 0.7f;

            yield return new WaitForSeconds(0.4f);

            _card_se05.SetActive(true);
            TweenScale Anim_S = _AfterSkillLevelAnim.GetComponent<TweenScale>();
            Anim_S.enabled = true;

            yield return new WaitForSeconds(0.7f);

            _particle_BackLight.SetActive(false);
            _card_se05.SetActive(false);
        }

        private void SetGageValue(float _value)
        {
            // iTween's onupdate hook calls this by name with each tweened value, so the method
            // name must match the strings passed in LevelUpAnimation.
            _Gage.value = _value;
        }
        private void SetSkillLevelFontSize(float _value)
        {
            _label_SkillLv_after.fontSize = (int)_value;
        }

        /// <summary>フェードアウト</summary>
        private IEnumerator FadeOutAll()
        {
            // Activates the mask and fades it to opaque over one second; each call adds a new
            // TweenAlpha to the mask.
            _MaskAll.SetActive(true);
            TweenAlpha alpha_01 = _MaskAll.gameObject.AddComponent<TweenAlpha>();
            alpha_01.from = 0f;
            alpha_01.to = 1f;
            alpha_01.duration = 1f;
            yield return new WaitForSeconds(1f);
        }

        /// <summary>フェードイン</summary>
        private IEnumerator FadeInAll()
        {
            // Fades the mask from opaque to clear over one second, then deactivates it so it no
            // longer covers the screen.
            TweenAlpha alpha_01 = _MaskAll.gameObject.AddComponent<TweenAlpha>();
            alpha_01.from = 1f;
            alpha_01.to = 0f;
            alpha_01.duration = 1f;
            yield return new WaitForSeconds(1f);
            _MaskAll.SetActive(false);
        }

        /// <summary>破棄して先に進む</summary>
        private void GoNext()
		{
           // Removes the whole effect object at once; OnDestroy then stops its tweens.
           DestroyImmediate(this.gameObject, true);
		}
    }
}
