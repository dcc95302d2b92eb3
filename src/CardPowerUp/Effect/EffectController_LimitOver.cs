/*
 * Plays a limit-over card effect as a queue of coroutine steps. Start fills the level label,
 * queues the steps, loads base and material images, fades the mask away, then runs sequencer,
 * which plays each step to completion in order. CardAnimation runs the material shader and flies
 * each material toward one of three goals. It then shakes and lights the base card through flash,
 * thunder, burn and TweenScale stages, and PanelActive shows the result panel. After the prompt,
 * one tap fades out and destroys the object, guarded by _isFadeOut.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace CardPowerUp.Effect
{
	public class EffectController_LimitOver : MonoBehaviour
	{
		private static int? defaultLayerMask = null;
		private UICamera uiCamera;
		
		private Coroutine _EffectMainTask;

		public delegate void CustomEvenHandler();
		public static event CustomEvenHandler OnComplete;
		/// <summary>
		/// Steps run by sequencer in enqueue order. Created in Awake so SetTask, called from Start,
		/// can fill it.
		/// </summary>
		private Queue<S_EffectTask> _EffectTaskStats;
		
		[Header("タップ")]
		public GameObject _tapScreen_GoNext;
		
		[Header("カード")]
		public GameObject _Card;
		public MeshRenderer _Card_Front;
		public MeshRenderer _Card_Flash;

		[Header("素材カードのルート")]
		public GameObject _MaterialCardPanel;

		[Header("素材カードの着地点")]
		public Transform _moveGoal_L;
		public Transform _moveGoal_C;
		public Transform _moveGoal_R;
		
		public GameObject _particle_Thunder;
		public GameObject _particle_BackLight;
		public GameObject _BurnEffect;
		
		
		[Header("パラメーターパネル")]
		public GameObject _AfterParamPanel;
		[Header("パラメーター")]
		public UILabel _label_Lv;
		public UILabel _label_HP;
		public UILabel _label_Pow;
		public UILabel _label_Tec;
		public UILabel _label_Spd;
		
		public GameObject _SubTitle_01;
		
		[Header("全画面マスク")]
		public GameObject _MaskAll;
		/// <summary>
		/// Set by the first OnTapGoNext so later taps don't start another fade and destroy.
		/// </summary>
		private bool _isFadeOut;
		
		[Header("SE")]
		public GameObject _card_se01;
		public GameObject _card_se02;
		public GameObject _card_se03;
		public GameObject _card_se04;
		public GameObject _card_se05;
		public GameObject _card_se06;
		public GameObject _card_se07;
		public GameObject _card_se08;
		
		/// <summary>
		/// Step currently run by sequencer; its Coroutine handle is stored once started.
		/// </summary>
		private S_EffectTask _currentTask;

		/// <summary>
		/// Matched against TweenScale.tweenGroup on the card to choose which scale tweens run in
		/// the press and burst stages.
		/// </summary>
		private enum E_CARD_TWEEN_GROUP
		{
			Press = 1,
			Burst = 2
		}
		
		void SetParams()
		{
			DataPool _data = DataPool.Singleton();
			
			// The external text is a format string taking the added limit-over count and the max
			// level before and after as arguments 0, 1 and 2.
			_label_Lv.text = string.Format( SingletonBehaviour<ExternalTextController>.Instance.GetText( "cardpowerup_limit_over_label_limit_over" ), _data._Data._add_limit_over_count, _data._Data._level_max_before, _data._Data._level_max_after );
		}
		
		
		/* ベースカードと素材カードにテクスチャを設定 */
		IEnumerator SetTexture()
		{
			// Loads the pre-enhancement image onto the base card. Grid children are matched to
			// _matCardIdList by index: listed slots get a thumbnail on their first UITexture,
			// extra slots are hidden, and the grid is repositioned.
			Data d = DataPool.Singleton()._Data;
			EffectManager m = EffectManager.Singleton();
			
			// 合成前のベースカード画像を設定
			SingletonBehaviour<ImageLoader>.Instance.LoadCardImage( ImageLoader.CardImageType.CARD_LARGE, _Card_Front, d._baseCardId_before );
			
			/* それぞれの角度分だけ素材カードの角度を調整 */
			
			UIGrid matCardParent = _MaterialCardPanel.GetComponent<UIGrid>();
			List<Transform> children = matCardParent.GetChildList();
			for( int i = 0; i < children.Count; i++ )
			{
				if( i <= d._matCardIdList.Count - 1) // 素材カードリスト中のカードIDの最大要素数以下
				{
					SingletonBehaviour<ImageLoader>.Instance.LoadCardImage( ImageLoader.CardImageType.THUMB_SQUARE, children[ i ].gameObject.GetComponentInChildren<UITexture>(), d._matCardIdList[ i ] );
				}
				else // 余ったオブジェクトを非表示にする
				{
					children[ i ].gameObject.SetActive( false );
				}
			}
			
			//レイアウトをリポジション
			matCardParent.Reposition();
			
			yield return new WaitForSeconds( 0.5f );
		}
		
		void SetTask()
		{
			
			// Creating the enumerators runs none of their code; each body starts only when
			// sequencer passes it to StartCoroutine.
			_EffectTaskStats.Enqueue( new S_EffectTask( CardAnimation() ) );
			_EffectTaskStats.Enqueue( new S_EffectTask( PanelActive() ) );
			
		}
		
		IEnumerator PanelActive()
		{
			_AfterParamPanel.SetActive( true );
			_SubTitle_01.SetActive( true );
			
			yield return new WaitForSeconds( 0.5f );
		}

		
		
		void Awake()
		{
			_EffectTaskStats = new Queue<S_EffectTask>();

			// Looks up the UI camera by its hierarchy path, falling back to any UICamera in the
			// scene.
			GameObject cameraUIObject = GameObject.Find( "UI Root/Camera(UI)" );
			if ( cameraUIObject != null )
			{
				uiCamera = cameraUIObject.GetComponent<UICamera>();
			}
			else
			{
				uiCamera = FindObjectOfType<UICamera>();
			}
		}
		
		/* メイン処理 */
		IEnumerator Start ()
		{
			SetParams();	// ページ構築に必要な値を設定
			SetTask();	// エフェクトタスクを構築
			yield return StartCoroutine( SetTexture() ); // テクスチャ設定
			
			yield return StartCoroutine( FadeInAll() );
			
			// Extra 0.5s after the mask is gone before the first step.
			yield return new WaitForSeconds( 0.5f );
			
			StartCoroutine( sequencer() );
		}
			
		void OnDestroy()
		{
			if( _Card )
			{
				iTween.Stop( _Card );
			}
			iTween.Stop( gameObject );
		}
		
		IEnumerator sequencer() 
		{

			// Each step is started and awaited, so PanelActive begins only after CardAnimation
			// ends; the tap prompt appears once the queue is empty.
			while ( _EffectTaskStats.Count > 0 )
			{
				_currentTask = _EffectTaskStats.Dequeue();
				

				// task_core 回す
				_currentTask.task = StartCoroutine( _currentTask.task_core );
				
				//全部終わるまで次のタスクに行かない
				//この処理の目的はタスクを上から順番に実行していくこと
				//ならばタスクコルーチンを作って待たせれば良い
				//コールバック書かなくてもコルーチン生成するだけの処理でいい
				
				yield return _currentTask.task;
				
			}
			
			//アニメーションが終了した時点で表示したいやつ見せて終了
			_tapScreen_GoNext.SetActive( true );
			
			yield return null;
		}
			
		public void OnTapGoNext()
		{
			if( _isFadeOut )
			{
				return;
			}
			_isFadeOut = true;
			
			StartCoroutine( OnTapGoNext_core() );
		}
		

		
		/// <summary>
		/// Fades the mask over the screen, then destroys the object.
		/// </summary>
		IEnumerator OnTapGoNext_core()
		{
			yield return StartCoroutine( FadeOutAll() );

			GoNext();
		}
		
		private void Unlock()
		{
			uiCamera.eventReceiverMask = ( int )defaultLayerMask;
			defaultLayerMask = null;
		}
		
		IEnumerator CardAnimation()
		{
		
			MaterialCardController[] children = transform.GetComponentsInChildren<MaterialCardController>();
			float timer = 0f;

			_card_se01.SetActive( true );
			// Feeds _Timer by frame time to every material shader until it passes 0.7, one frame
			// per pass.
			while ( timer <= 0.7f )
			{
				foreach ( MaterialCardController child in children )
				{
					child.GetComponentInChildren<UITexture>().drawCall.dynamicMaterial.SetFloat( "_AnimStart", 1.0f );
					child.GetComponentInChildren<UITexture>().drawCall.dynamicMaterial.SetFloat( "_Timer", timer );
				}
				timer += Time.deltaTime;
				yield return null;
			}
			
			foreach ( MaterialCardController child in children )
			{
				child.GetComponentInChildren<UITexture>().drawCall.dynamicMaterial.SetFloat( "_AnimStart", 0.0f );
			}
			
			_card_se01.SetActive( false );
			_card_se02.SetActive( true );
			
			int i = 0;
			
			//ベースカードに向かって吸い込まれるアニメーション
			foreach ( MaterialCardController child in children )
			{
				// Each material fades out over 0.4s while a TweenTransform moves it toward one of
				// three goals.
				TweenAlpha ta = child.transform.GetComponentInChildren<UITexture>().gameObject.AddComponent<TweenAlpha>();
				ta.from = 1f;
				ta.to = 0f;
				ta.duration = 0.4f;
				
				//transform のアルファ減少
				//addComponentしてfromとして突っ込んでおく
				
				int thisNumber = ( i + 1 ) % 3;
				
				TweenTransform tt = child.gameObject.AddComponent<TweenTransform>();
				tt.from = child.gameObject.transform;
				
				// Goal by 1-based position: 1–2 left, 3 centre, 4–5 right, 6–7 left, 8 centre, 9
				// and up right. E.g. the fifth card (i = 4) goes right and the seventh goes left.
				int cardNumber = i + 1;
				if ( cardNumber <= 5 )
				{
					if ( cardNumber < 3 )
					{
						tt.to = _moveGoal_L;
					}
					else if ( cardNumber > 3 )
					{
						tt.to = _moveGoal_R;
					}
					else
					{
						tt.to = _moveGoal_C;
					}
				}
				else if ( cardNumber < 8 )
				{
					tt.to = _moveGoal_L;
				}
				else if ( cardNumber > 8 )
				{
					tt.to = _moveGoal_R;
				}
				else
				{
					tt.to = _moveGoal_C;
				}

				i++;
				
				// One frame between cards staggers their departures.
				yield return null;
			}
			
			yield return new WaitForSeconds( 0.2f );
			_card_se02.SetActive( false );
		
			//**** ここからバイブレーション発生 ****
			_card_se03.SetActive( true );
			
			float lightSpeed = 0;
			
			Color lightColor;
			lightColor.r = 1;
			lightColor.g = 1;
			lightColor.b = 1;
			
			//少し振動して光り強くなる
		
			TweenScale[] _TweenScales = _Card.GetComponents<TweenScale>();
			// Enables only the card's TweenScale components in the Press group and disables the
			// rest; the burst stage below does the same for group 2.
			foreach ( TweenScale _TweenScale in _TweenScales )
			{
				if ( _TweenScale.tweenGroup == ( int )E_CARD_TWEEN_GROUP.Press )
				{
					_TweenScale.enabled = true;
				}
				else
				{
					_TweenScale.enabled = false;
				}
			}
			
			iTween.ShakePosition( _Card, iTween.Hash(
				"x", 0.01f,"y", 0.02f,
				"time", 1.7f,
				"ignoretimescale", true
			));
			
			// Flash alpha ramps linearly to 0.8 over 0.5s (0.4 at 0.25s). It is then set to
			// exactly 0.8, since the loop stops short of it.
			while( lightSpeed < 0.5f )
			{
				lightColor.a = (lightSpeed / 0.5f ) * 0.8f;
				_Card_Flash.GetComponent<Renderer>().material.SetColor("_Color", lightColor );
				lightSpeed += Time.deltaTime;
				yield return null;
			}
			lightColor.a = 0.8f;
			_Card_Flash.GetComponent<Renderer>().material.SetColor("_Color", lightColor );
			
			//稲妻パーティクルだす
			_particle_Thunder.SetActive( true );

			_card_se06.SetActive( true );


			//稲妻パーティクルがピークに到達してから何秒か継続できる（0.6x2秒）
			yield return new WaitForSeconds( 0.6f );
			
			_card_se06.SetActive( false );
			
			// The thunder particles run 1.2s in all, with se06 stopping at the halfway point.
			yield return new WaitForSeconds( 0.6f );
			
			//ガンバってた音を止める
			_card_se03.SetActive( false );
			
			//バックライトパーティクル発生
			_particle_BackLight.SetActive( true );
			
			//炎エフェクト発生
			_BurnEffect.SetActive( true );
			
			_card_se05.SetActive( true );
			
			TweenScale[] _TweenScales2 = _Card.GetComponents<TweenScale>();
			foreach ( TweenScale _TweenScale in _TweenScales2 )
			{
				if ( _TweenScale.tweenGroup == ( int )E_CARD_TWEEN_GROUP.Burst )
				{
					_TweenScale.enabled = true;
				}
				else
				{
					_TweenScale.enabled = false;
				}
			}

			yield return new WaitForSeconds( 0.3f );
			
			//**** 瞬間、画像切り替え ****
			
			//振動
			iTween.ShakePosition( _Card, iTween.Hash(
				"x", 0.01f,"y", 0.02f,
				"time", 0.3f,
				"ignoretimescale", true
			));
			
			//瞬間白く光ってから徐々に薄くなってく
			
			float glitzerSpeed = 0;
			
			Color glitzerColor;
			glitzerColor.r = 1;
			glitzerColor.g = 1;
			glitzerColor.b = 1;
			
			float glitzerTimeMax = 0.3f;
			
			// Flash fades from 0.8 to 0 over 0.3s, then is set to exactly 0 after the loop.
			while( glitzerSpeed < glitzerTimeMax )
			{
				
				glitzerColor.a = 0.8f - (glitzerSpeed / glitzerTimeMax ) * 0.8f;
				_Card_Flash.GetComponent<Renderer>().material.SetColor("_Color", glitzerColor );
				glitzerSpeed += Time.deltaTime;
				yield return null;
			}
			
			glitzerColor.a = 0f;
			_Card_Flash.GetComponent<Renderer>().material.SetColor("_Color", glitzerColor );

			yield return new WaitForSeconds( 1.0f );
			
			_card_se04.SetActive( true );
			// Front-face shader animation: _AnimStart on, _Timer fed from 0 to just under 0.5 by
			// frame time, then turned off.
			_Card_Front.GetComponent<Renderer>().material.SetFloat("_AnimStart", 1.0f);
			float timerCount;
			for ( timerCount = 0f; timerCount < 0.5f;  )
			{
				_Card_Front.GetComponent<Renderer>().material.SetFloat("_Timer", timerCount );
				timerCount += Time.deltaTime;
				yield return null;
			}
			
			_Card_Front.GetComponent<Renderer>().material.SetFloat("_AnimStart", 0f);
			
			_card_se04.SetActive( false );
		}
		
		
		IEnumerator FadeOutAll()
		{
			_MaskAll.SetActive( true );
			
			// Adds a TweenAlpha from 0 to 1 over 1.0s on the newly activated mask; the wait
			// matches its duration.
			TweenAlpha ta_1 = _MaskAll.gameObject.AddComponent<TweenAlpha>();
			ta_1.from = 0;
			ta_1.to = 1;
			ta_1.duration = 1.0f;
			
			yield return new WaitForSeconds( 1.0f );
		}
		
		IEnumerator FadeInAll()
		{
			// Fades the mask from 1 to 0 and deactivates it after the 1.0s wait.
			TweenAlpha ta_1 = _MaskAll.gameObject.AddComponent<TweenAlpha>();
			ta_1.from = 1;
			ta_1.to = 0;
			ta_1.duration = 1.0f;

			
			yield return new WaitForSeconds( 1.0f );
			
			_MaskAll.SetActive( false );
		}
		
		
		
		void GoNext()
		{
			// DestroyImmediate triggers OnDestroy, which stops iTweens on the card and on this
			// object.
			DestroyImmediate( gameObject, true ); // すぐ消しておく
		}
		
		
		
		/// <summary>
		/// Pairs a step's enumerator with the Coroutine that runs it; task stays null until
		/// sequencer starts it.
		/// </summary>
		struct S_EffectTask
		{
			public IEnumerator task_core;
			public Coroutine task;

			public S_EffectTask( IEnumerator k_task_core )
			{
				task_core = k_task_core;
				task = null;
			}
		}
	}
}
