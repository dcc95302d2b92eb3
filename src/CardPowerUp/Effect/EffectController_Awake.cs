/*
 * Plays a card enhancement effect. It first copies the result values from DataPool into labels and
 * loads the base and material card images. It then fades the full-screen mask away and runs a
 * timed sequence of shader, particle, iTween and SE steps, ending with the parameter panel, the
 * stars and a tap prompt. OnSkip can stop that sequence and run Skip, which jumps straight to the
 * final layout. The _isSkiped flag keeps a skip from running twice or after the sequence has
 * reached its end state. A tap calls OnTap1, which fades out and destroys the object; its
 * OnDestroy then stops leftover tweens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace CardPowerUp.Effect
{
	public class EffectController_Awake : MonoBehaviour
	{
		public delegate void CustomEvenHandler();
		public static event CustomEvenHandler OnComplete;

		/// <summary>
		/// Handle of the running EffectStart_core coroutine, kept so OnSkip_core can stop it. It
		/// stays null if a skip arrived before Start launched the sequence.
		/// </summary>
		private Coroutine _EffectMainTask;

		/// <summary>
		/// Set by OnSkip, and also by EffectStart_core once the card faces front, so later skip
		/// requests return early. Start checks it, so a skip during the opening fade keeps the main
		/// sequence from starting.
		/// </summary>
		private bool _isSkiped;

		//全パネル
		[Header("パネル類")]
		public UIPanel _Panel_BG;
		public UIPanel _Panel_UI;
		public UIPanel _Panel_Star;

		//素材カード
		[Header("素材カードパネル")]
		public GameObject _MaterialCardPanel;
		
		//ベースになるカード
		[Header("ベースカード")]
		public GameObject _Card;
		public MeshRenderer _Card_Front;
		public MeshRenderer _Card_Back;

		//閃光パーティクル
		[Header("閃光パーティクル")]
		public GameObject _particleRoot;
		public ParticleSystem _particle0;
		public ParticleSystem _particle1;
		public ParticleSystemRenderer _particleRender0;
		public ParticleSystemRenderer _particleRender1;

		//素材吸パーティクル
		[Header("素材吸収パーティクル")]
		public ParticleSystem _particle2;
		public ParticleSystem _particle3;

		/// <summary>
		/// UISprite whose alpha WhiteOut animates to flash the screen white.
		/// </summary>
		public GameObject _whiteOut;

		//画面タップ促進
		[Header("スクリーンタップ")]
		public GameObject _tapScreen_GoNext;

		[Header("パラメーターパネル")]
		public GameObject _Panel_AfterParameter;

		//星画像郡
		public GameObject[] _stars;
		/// <summary>
		/// Number of stars to show, copied from _starCount_after in SetParams. It bounds the loops
		/// over _stars in StarMoves, Skip and OnDestroy.
		/// </summary>
		private int _starCount;

		//優しいパーティクル
		[Header("優しい常駐パーティクル")]
		public GameObject _particleRoot2;
		
		
		[Header("全画面マスク")]
		public GameObject _MaskAll;

		[Header("パラメーターとしてセットするもの")]
		public UILabel _label_Level;
		public UILabel _label_HP;
		public UILabel _label_Pow;
		public UILabel _label_Tec;
		public UILabel _label_Spd;
		public UILabel _label_SkillNameAndLevel;
		public UISprite _spriteRare;
		private Texture _afterCardImg;
		
		[Header("ページサブタイトル")]
		public GameObject _SubTitle_02;
		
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
		/// Values are 0, 1 and 2. SetTexture uses the literal child indices 0 and 2 for the front
		/// texture and the copy holder.
		/// </summary>
		private enum CardEffectChild
		{
			FrontCard,
			Kira,
			BackCard
		}
		
		/// <summary>
		/// Fills the result labels from DataPool. Each stat shows the after-value plus its buff,
		/// e.g. HP 1200 with buff 150 shows "1350".
		/// </summary>
		void SetParams()
		{
			DataPool _data = DataPool.Singleton();
			
			_label_Level.text = "Lv." + _data._Data._level_after;
			_label_HP.text =(_data._Data._hp_after + _data._Data._hp_buff).ToString();
			_label_Pow.text =(_data._Data._pow_after + _data._Data._pow_buff).ToString();
			_label_Tec.text =(_data._Data._tec_after + _data._Data._tec_buff).ToString();
			_label_Spd.text =(_data._Data._spd_after + _data._Data._spd_buff).ToString();
			
			// With no skill name the label is cleared rather than showing a bare "Lv." suffix.
			if( _data._Data._skillName != null && _data._Data._skillName != string.Empty )
			{
				_label_SkillNameAndLevel.text = _data._Data._skillName + "　Lv." + _data._Data._skillLevel_after;
			}
			else
			{
				_label_SkillNameAndLevel.text = string.Empty;
			}
			
			_starCount = _data._Data._starCount_after;
			// A rarity outside 1–6 yields an empty sprite name.
			_spriteRare.spriteName = GetRareSpriteName ( _data._Data._rare_after );
		}
		
		/* 素材・ベースカード　テクスチャセット */
		IEnumerator SetTexture()
		{
			// Loads the pre-enhancement image onto the front face and the card-back image from a
			// path looked up in external text, then fills the material slots of the grid.
			Data d = DataPool.Singleton()._Data;
			EffectManager m = EffectManager.Singleton();
			
			// 合成前のベースカード画像を設定
			SingletonBehaviour<ImageLoader>.Instance.LoadCardImage( ImageLoader.CardImageType.CARD_LARGE, _Card_Front, d._baseCardId_before );
			SingletonBehaviour<ImageLoader>.Instance.LoadGeneralImage( _Card_Back, SingletonBehaviour<ExternalTextController>.Instance.GetText( "cardpowerup_label_card_back_path" ), null, ImageLoader.SaveDirectoryType.PERSISTENT );
			
			/* それぞれの角度分だけ素材カードの角度を調整 */
			
			UIGrid matCardParent = _MaterialCardPanel.GetComponent<UIGrid>();
			// Grid children are matched to _materialList by index; slots beyond the list are
			// hidden.
			List<Transform> children = matCardParent.GetChildList();
			for( int i = 0; i < children.Count; i++ )
			{
				Transform frontCard = children[i].GetChild( 0 );
				UITexture fontCardTexture = frontCard.gameObject.GetComponent<UITexture>();
				
				//コピー用のカード
				Transform backCard = children[ i ].GetChild( 2 );
				
				
				if( i <= d._materialList.Count - 1) // 素材カードリスト中のカードIDの最大要素数以下
				{
					SingletonBehaviour<ImageLoader>.Instance.LoadCardImage( ImageLoader.CardImageType.THUMB_SQUARE, fontCardTexture, d._materialList[ i ].material_id );
				
					
					// A material used more than once gets amount-1 copies of its thumbnail under
					// child 2, each one depth lower. E.g. amount 3 makes Texture1 at depth-1 and
					// Texture2 at depth-2, so the copies draw behind the original as a stack.
					for ( int j = 0; j < d._materialList[i].amount - 1; j++ )
					{
						var clone = Instantiate( frontCard.gameObject ) as GameObject;
						clone.name = "Texture" + (j+1);
						clone.transform.parent = backCard;
						clone.transform.localScale = Vector3.one;
						
						UITexture texture = clone.GetComponent<UITexture>();
						texture.depth = fontCardTexture.depth - (j + 1);
					}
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
		
		/* メイン処理 */
		IEnumerator Start()
		{
			// Values and textures are set while the mask still covers the screen. Then the mask
			// fades out, and only then does the main sequence start, unless a skip arrived
			// meanwhile.
			SetParams();	// ページ構築に必要な値を設定
			
			yield return StartCoroutine( SetTexture() ); // テクスチャ設定
			
			yield return StartCoroutine( FadeInAll() );
			
			if( !_isSkiped )
			{
				_EffectMainTask = StartCoroutine( EffectStart_core() );
			}
			yield return null;
		}
		
		
		/// <summary>
		/// Runs on destruction, e.g. from GoNext. Stops iTweens still targeting the card, its
		/// faces, the shown stars and this object, whose value tweens call back into the particle
		/// fields.
		/// </summary>
		void OnDestroy()
		{
			if( _Card )
			{
				iTween.Stop( _Card );
			}
			if( _Card_Front )
			{
				iTween.Stop( _Card_Front.gameObject );
			}
			if( _Card_Back )
			{
				iTween.Stop( _Card_Back.gameObject );
			}
			for( int i = 0; i < _starCount; i++ )
			{
				if( _stars[ i ] )
				{
					iTween.Stop( _stars[ i ] );
				}
			}
			iTween.Stop( gameObject );
		}
		
		/// <summary>
		/// Main timeline: material shader animation, absorption particles and clips, shake, shrink
		/// to nothing, ramping flash particles, swap to the new image under a white flash, spin
		/// back to full size, then panel, stars and tap prompt. Each SE object is on only for its
		/// step.
		/// </summary>
		IEnumerator EffectStart_core()
		{
			yield return new WaitForSeconds( 0.5f );
			// 素材カードパネルをアクティブ化
			_MaterialCardPanel.SetActive( true );
			
			MaterialCardController[] children = transform.GetComponentsInChildren<MaterialCardController>();
			float timer = 0f;
			_card_se01.SetActive( true );
			// Drives the material shaders with _AnimStart on and _Timer rising until it passes
			// 0.7. The timer advances, and a frame is yielded, once per textured child inside the
			// inner loop.
			while ( timer <= 0.7f )
			{
				foreach ( MaterialCardController child in children )
				{
					UITexture texture = child.GetComponentInChildren<UITexture>();
					
					if ( texture )
					{
						texture.drawCall.dynamicMaterial.SetFloat( "_AnimStart", 1.0f );
						texture.drawCall.dynamicMaterial.SetFloat( "_Timer", timer );
						timer += Time.deltaTime;
					}
					yield return null;
				}
			}
			
			// Turns the shader animation off again on every material card.
			foreach ( MaterialCardController child in children )
			{
				child.GetComponentInChildren<UITexture>().drawCall.dynamicMaterial.SetFloat( "_AnimStart", 0.0f );
			}
			
			_card_se01.SetActive( false );
			
			// 素材吸収パーティクルをポップ
			_particle2.gameObject.SetActive( true );
			_particle3.gameObject.SetActive( true );
		
			//素材カードアニメーション開始
			foreach ( MaterialCardController child in children )
			{
				Animation animation = child.GetComponentInChildren<Animation>();
				animation.Play( animation.clip.name );
			}
			
			yield return new WaitForSeconds( 1.0f );
			
			_card_se02.SetActive( true );
			
			yield return new WaitForSeconds( 1.5f );
			
			_card_se02.SetActive( false );

			//バイブの前にちょっと振動
			iTween.ShakePosition( _Card, iTween.Hash(
				"x", 0.05f,"y", 0.05f,
				"time", 0.5f,
				"ignoretimescale", true
			));
			
			_card_se03.SetActive( true );
			yield return new WaitForSeconds( 0.5f );
			_card_se03.SetActive( false );
			
			// カード縮小
			iTween.ScaleTo( _Card, iTween.Hash(
				"scale", new Vector3( 0.0f, 0.0f, 0.1f ),
				"time", 0.3f,
				"easetype", iTween.EaseType.easeOutCubic
			));
			// The shrink to scale (0,0,0.1) over 0.3s hides the card just as the flash particles
			// appear 0.2s later.
			_card_se07.SetActive( true );
			
			yield return new WaitForSeconds( 0.2f );
			
			_particleRoot.SetActive ( true );
			_particle0.gameObject.SetActive( true );
			_particle1.gameObject.SetActive( true );

			//カードの振動発生→加速しながらだんだん強く→エフェクト量も増加
			//＋.5秒かけてズームアップ
			iTween.ValueTo ( gameObject, iTween.Hash (
				"from", 100,
				"to", 800,
				"onupdate", "particleRenderEmissionAnimation",
				"time", 0.5f
			));
			// Second value tween on this object, also 0.5s. The one above raises emission from 100
			// to 800; this one stretches particle length from 1.8 to 30 with easeInQuint, so most
			// of the stretch comes near the end.
			iTween.ValueTo ( gameObject, iTween.Hash (
				"from", 1.8,
				"to", 30,
				"onupdate", "ParticleRenderLengthScaleAnimation",
				"time", 0.5f,
				"easetype", iTween.EaseType.easeInQuint
			));
			
			yield return new WaitForSeconds( 0.7f );
			
			// 素材吸収パーティクルを非表示
			_particle2.gameObject.SetActive( false );
			_particle3.gameObject.SetActive( false );
			_card_se07.SetActive( false );
			
			//カードテクスチャを交換して光っている状態に
			Data d = DataPool.Singleton()._Data;
			// Swaps the front face to the post-enhancement image while the card is still shrunk.
			SingletonBehaviour<ImageLoader>.Instance.LoadCardImage( ImageLoader.CardImageType.CARD_LARGE, _Card_Front, d._baseCardId_after );
			
			//白く光る
			StartCoroutine( WhiteOut( 0.5f, 0.5f ) );
			// WhiteOut is not awaited. With (0.5, 0.5) it fades in for 0.5s, removes the flash
			// particles, holds 0.5s, then fades back over 0.5s, so the spin below starts as the
			// white begins to fade.
			yield return new WaitForSeconds( 1.0f );
			
			_card_se08.SetActive( true );
			
			// カードを回転しながら等倍へ戻す
			iTween.RotateBy ( _Card, iTween.Hash (
				"x", 360,
				"y", 360,
				"z", 360,
				"time", 0.3f,
				"speed", 500,
				"name", "CardRotation"
			));
			iTween.ScaleTo( _Card, iTween.Hash (
				"scale", new Vector3( 1, 1, 1 ),
				"time", 0.6f,
				"easetype", iTween.EaseType.linear
			));

			// After the 0.6s growth, every tween on the card is stopped and a 0.2s RotateTo turns
			// it to face front.
			yield return new WaitForSeconds( 0.6f );

			//Itween停止
			iTween.Stop( _Card );
			
			//正面に向けさせる
			iTween.RotateTo( _Card, iTween.Hash(
				"x", 0,
				"y", 0,
				"z", 0,
				"time", 0.2f
			));
			
			//スキップ対策に
			_isSkiped = true;
			yield return new WaitForSeconds( 0.2f );
			
			// Forces an exact zero rotation after the RotateTo wait.
			_Card.transform.localRotation = Quaternion.identity;
			
			// 当カードパーティクルをポップ
			_particleRoot2.SetActive ( true );
			
			// パラメーターパネルをポップ
			_Panel_AfterParameter.SetActive ( true );
			
			// 各ページのタイトルの表示
			_SubTitle_02.SetActive( true );
			
			//次ステージへ
			yield return StartCoroutine( StarMoves() );
			
			// StarMoves is awaited, so all stars have started before this extra second; then the
			// SE stops and the tap prompt appears.
			yield return new WaitForSeconds( 1.0f );
			
			//希少度による音を止める
			_card_se08.SetActive( false );
			
			// 画面タップを促す画像をポップ
			_tapScreen_GoNext.SetActive( true );
			
		}
		
		
		/* スキップ */
		public void OnSkip()
		{
			// Ignores repeated skips, and skips after the sequence has marked itself finished.
			if( _isSkiped )
			{
				return;
			}
			_isSkiped = true;
			
			OnSkip_core();
		}
		
		void OnSkip_core()
		{
			if( _EffectMainTask != null )
			{
				StopCoroutine( _EffectMainTask );
			}
			// iTween.Stop with no target stops every iTween in the scene, not only this effect's.
			iTween.Stop();
			
			StartCoroutine( Skip() );
		}
		
		
		/* パネルをタップしたときの処理 */
		public void OnTap1 ()
		{
			StartCoroutine( Ontap1_core() );
		}
		
		/// <summary>
		/// Fades the mask over the screen before GoNext destroys this object.
		/// </summary>
		IEnumerator Ontap1_core()
		{
			yield return StartCoroutine ( FadeOutAll() );
			GoNext();
		}
		
		
		
		
		/* iTween用コールバック */
		void particleRenderEmissionAnimation( float k_value )
		{
			// iTween onupdate callback; receives the interpolated 100–800 emission value.
			_particle0.emissionRate = k_value;
			_particle1.emissionRate = k_value;
		}
		
		void ParticleRenderLengthScaleAnimation( float k_value )
		{
			// Callback for the length-scale tween, applying the 1.8–30 value to both flash
			// renderers.
			_particleRender0.lengthScale = k_value;
			_particleRender1.lengthScale = k_value;
		}
		
		
		
		/* 白く光らせてから元に戻す */
		IEnumerator WhiteOut( float delay , float time )
		{
		
			// Alpha is a linear ramp from 0 toward 1, e.g. 0.5 at 0.25s of 0.5s. It is computed
			// before elapsedTime advances, so the last value set is just below 1.
			float elapsedTime = 0.0f;
			float colorA = 0;
			Color tmpColor = new Color(1,1,1,0);
		
			while (elapsedTime < time) 
			{
				colorA = Mathf.Lerp ( 0 , 1 , elapsedTime/ time );

				elapsedTime += Time.deltaTime;
				tmpColor.a = colorA;
				_whiteOut.GetComponent<UISprite>().color = tmpColor;
				yield return null;
			}
			
			//重いのでパーティクル削除
			DestroyImmediate( _particleRoot, true );
						
			// The flash particle root is destroyed at peak white, which is why Skip checks it for
			// null before hiding it.
			yield return new WaitForSeconds( delay );
			
			elapsedTime = 0.0f;
			colorA = 1;
			
			//元の色に少しずつ戻る
			while (elapsedTime < time) 
			{
				// Mirror of the first loop, from 1 back toward 0; the last alpha set is just above
				// 0.
				colorA = Mathf.Lerp ( 1 , 0 , elapsedTime/ time );
				
				elapsedTime += Time.deltaTime;
				tmpColor.a = colorA;
				_whiteOut.GetComponent<UISprite>().color = tmpColor;
				
				yield return null;
			}
		}
		
		/* 星画像を上に持って行く */
		IEnumerator StarMoves()
		{
			// Each of the first _starCount stars is activated and moved along the StarAppearPath
			// path to its placed position, 0.1s apart. E.g. 4 stars take 0.4s before this returns
			// while their tweens keep running.
			for( int i = 0; i < _starCount; i++ )
			{
				_stars[ i ].SetActive( true );
				
				iTween.MoveFrom( _stars[ i ], iTween.Hash(
					"path", iTweenPath.GetPath( "StarAppearPath" ),
					"easetype", iTween.EaseType.easeInOutQuint
				));
				
				yield return new WaitForSeconds( 0.1f );
			}
			
		}



		/// <summary>
		/// Jumps to the end state under cover of the mask. It fades out, resets the card's scale
		/// and rotation, and makes both faces' _Color opaque. It then shows the idle particles,
		/// panel, prompt and stars, loads the new image, hides materials and flash particles, and
		/// starts the fade-in without awaiting it.
		/// </summary>
		IEnumerator Skip()
		{
			
			//カードをアニメーションさせず、素材カードも非表示させた状態で強化後の情報を表示させるだけ

			yield return StartCoroutine ( FadeOutAll() );
			
			//スケールと回転を戻す
			_Card.transform.localScale = Vector3.one;
			_Card.transform.localRotation = Quaternion.identity;
			
			/* アルファ値の調整 */
			_Card_Front.GetComponent<Renderer>().material.SetColor("_Color", new Color ( 1 , 1 , 1 , 1 ) );
			_Card_Back.GetComponent<Renderer>().material.SetColor("_Color", new Color ( 1 , 1 , 1 , 1 ) );
			_Card_Front.GetComponent<Renderer>().material.SetFloat("_AnimStart", 0.0f);
				
			_particleRoot2.SetActive ( true );
			
			//パラメーターを表示してゴールテキスト表示
			_Panel_AfterParameter.SetActive ( true );
			_tapScreen_GoNext.SetActive( true );
			
			//星を表示する
			for( int i = 0; i < _starCount; i++ )
			{
				_stars[ i ].SetActive( true );
			}
			
			//カード画像を新しく切り替える
			Data d = DataPool.Singleton()._Data;
			SingletonBehaviour<ImageLoader>.Instance.LoadCardImage( ImageLoader.CardImageType.CARD_LARGE, _Card_Front, d._baseCardId_after );

			//素材カードを非表示
			_MaterialCardPanel.SetActive( false );
			
			//パーティクル系を非表示
			if(_particleRoot!=null)
			{
				_particleRoot.SetActive(false);
			}
			
			StartCoroutine ( FadeInAll() );
		}


		
		IEnumerator FadeOutAll()
		{
			// The mask is activated first so the added TweenAlpha can fade it from 0 to 1; the
			// 1.0s wait matches the tween duration.
			_MaskAll.SetActive( true );
			
			TweenAlpha ta_1 = _MaskAll.gameObject.AddComponent<TweenAlpha>();
			ta_1.from = 0;
			ta_1.to = 1;
			ta_1.duration = 1.0f;
			
			yield return new WaitForSeconds( 1.0f );
			
			
		}
		
		IEnumerator FadeInAll()
		{
			// Each call adds a fresh TweenAlpha from 1 to 0; the mask is deactivated only after
			// the 1.0s fade.
			TweenAlpha ta_1 = _MaskAll.gameObject.AddComponent<TweenAlpha>();
			ta_1.from = 1;
			ta_1.to = 0;
			ta_1.duration = 1.0f;
			
			
			yield return new WaitForSeconds( 1.0f );
			
			_MaskAll.SetActive( false );
		}
		


		void GoNext()
		{
			// DestroyImmediate triggers OnDestroy, which stops this effect's remaining tweens.
			DestroyImmediate( gameObject, true ); // すぐ消しておく
		}
		
		
		/* r(レア度)からスプライト名を取得 */
		private string GetRareSpriteName( int rareDo )
		{
			// Maps rarity 1–6 to a sprite name; any other value returns an empty string.
			string result = string.Empty;
			
			switch ( rareDo ) 
			{
				case 1:
					result = "object_member_rare_n";
					break;
				case 2:
					result = "object_member_rare_hn";
					break;
				case 3:
					result = "object_member_rare_r";
					break;
				case 4:
					result = "object_member_rare_sr";
					break;
				case 5:
					result = "object_member_rare_ur";
					break;
				case 6:
					result = "object_member_rare_mr";
					break;
			}
			
			return result;
		}
	}
}
