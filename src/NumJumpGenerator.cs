/*
 * Pops up a number one character at a time, then fades it out and cleans up. Popup starts Execute,
 * which builds a row of digit objects from _NumString using _PrefabNumJump and _PopupTextWidth. It
 * waits until every digit's NumJump reports its animation finished, waits _WaitSec, fades
 * _FadeoutWidget to zero and calls End. End destroys what Execute created and stops the coroutine,
 * so it can also cut a popup short.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NumJumpGenerator : MonoBehaviour
{
	public GameObject _RootObject;
	private GameObject _base_object = null;
    private GameObject _root_object = null;
	public UIWidget _FadeoutWidget;
	public float _PopupTextWidth = 0.0f;
	public float _WaitSec = 0.3f;

	public string _NumString;

    //発生するダメージ.
    public GameObject _PrefabNumJump;

    private Coroutine popUpCoroutine;

	void Start()
	{
        _root_object = null;

		_base_object = null;
	}

	public void Popup(Vector3 position)
	{
		popUpCoroutine = StartCoroutine(Execute(position));
	}

	public IEnumerator Execute(Vector3 position)
	{
		_FadeoutWidget.alpha = 1.0f;

		List<NumJump> textList = new List<NumJump>();

		int length = _NumString.Length;
		_base_object = new GameObject();
        _root_object = new GameObject();

        _root_object.transform.parent = BattlePlay.BattleGameUnit.battleGame.gameObject.transform;
        _root_object.transform.position = position;
        _root_object.name = "HitTextRoot";
        _root_object.transform.localScale = Vector3.one;

        _base_object.transform.parent = _RootObject.transform;
		_base_object.transform.localPosition = new Vector3(0f, 0f, 0f);
		_base_object.transform.localRotation = Quaternion.identity;
		_base_object.transform.localScale = Vector3.one;

		// Centres the row, since this reduces to half a width minus half the total width. For four
		// digits 36 wide, the first sits at -54 and the rest at -18, 18 and 54.
		float pos_x = -(length * _PopupTextWidth) + (length * _PopupTextWidth) * 0.5f + _PopupTextWidth * 0.5f;

		foreach (char str in _NumString)
		{
			if (_base_object)
			{
				GameObject newObj = new GameObject();

				newObj.transform.parent = _base_object.transform;
				newObj.transform.localPosition = new Vector3(pos_x, 0f, 0f);
				newObj.transform.localRotation = Quaternion.identity;
				newObj.transform.localScale = Vector3.one;

				GameObject valueText = SingletonBehaviour<InstatiateController>.Instance.Instantiate(_PrefabNumJump);
				UILabel textComp = valueText.GetComponent<UILabel>();
				textComp.text = str.ToString();

				valueText.transform.parent = newObj.transform;
				valueText.transform.localPosition = Vector3.zero;
				valueText.transform.localRotation = Quaternion.identity;
				valueText.transform.localScale = Vector3.one;

				textList.Add(valueText.GetComponent<NumJump>());

				// Digits appear 0.03 s apart.
				yield return new WaitForSeconds(0.03f);

				pos_x += _PopupTextWidth;
			}
		}

		// Polls every 0.1 s until all digits have finished.
		while (!textList.TrueForAll(t => t.IsAnimationFinish()))
		{
			yield return new WaitForSeconds(0.1f);
		}

		yield return new WaitForSeconds(_WaitSec);

		// Fades in ten steps from 0.9 down to 0, 0.01 s apart.
		for (int i = 9; i >= 0; i--)
		{
			_FadeoutWidget.alpha = (float)i / 10;
			yield return new WaitForSeconds(0.01f);
		}

		End();
	}

	public void End()
	{
		if (_base_object != null)
		{
			Destroy(_base_object);
			_base_object = null;
		}

        if (_root_object)
        {
            Destroy(_root_object);
            _root_object = null;
        }

        if (popUpCoroutine != null)
        {
            StopCoroutine(popUpCoroutine);
            popUpCoroutine = null;
        }
	}
}
