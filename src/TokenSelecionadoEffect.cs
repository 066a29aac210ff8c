/*
 * Plays a looping squash pulse on ObjectToScale while Active is true. Only a change of value
 * starts or stops tweens, so setting the same value again does nothing.
 */
using UnityEngine;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class TokenSelecionadoEffect : MonoBehaviour
{
	bool _active;
	public bool Active
	{
		get { return _active; }
		set
		{
			if (value==false && _active ==true)
			{
				// Kill(true) completes the pulse before scale eases back to one over 0.2 s.
				SelectedEffect.Kill(true);
				ObjectToScale.transform.DOScale(Vector3.one , 0.2f);
			}

			if (_active == false && value == true)
			{
				// Yoyo loops forever between the current scale and (0.95, 0.85, 1), taking 0.5 s
				// each way.
				SelectedEffect = ObjectToScale.transform.DOScale(new Vector3(0.95f, 0.85f, 1), 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
			}

			_active = value;
		}
	}
	public Token Token;

	public GameObject ObjectToScale;

	Tweener SelectedEffect;

	void Awake()
	{
		Token = gameObject.GetComponent<Token>();
	}

}
