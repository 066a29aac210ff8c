/*
 * Models one piece on a match-three board, from pooled spawn to despawn. TokenInfo and the
 * TipoToken range checks decide per type whether a piece falls, can be selected and which sprite
 * it shows. Token.Spawn takes a "Token" object from a pool, whose OnSpawned runs ResetToken, then
 * calls Init, which links the piece to a BoardTab through Anexasdoem and registers it in
 * Board.board lists and key/lock slots. Update then slides the piece toward its tab each frame,
 * while touches, swaps, matches (CheckCombinandoCom, then FazCombinacao), power-up blasts and
 * obstacle hits end in Mata or Extermina. Extermina returns the object to the pool, and
 * OnDespawned undoes the registrations, credits level goals and queues any SpawnAoMorrer power-up
 * on the tab.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Each check compares against the declaration order of TipoToken, so a member declared inside one
/// of these spans is accepted by that check too.
/// </summary>
public static class TipoTokenExtensions
{
    public static bool IsKeyOrLock(this TipoToken tipo) => tipo.IsKey() || tipo.IsLock();

    public static bool IsKey(this TipoToken tipo) => tipo >= TipoToken.Key1 && tipo <= TipoToken.Key4;

    public static bool IsLock(this TipoToken tipo) => tipo >= TipoToken.Lock1 && tipo <= TipoToken.Lock4;

    public static bool IsObstacle(this TipoToken tipo) => tipo >= TipoToken.Rock && tipo <= TipoToken.EarthBomb;

    /// <summary>
    /// Same lower bound as IsObstacle but stops at Imp instead of EarthBomb.
    /// </summary>
    public static bool IsObstacleCannotFall(this TipoToken tipo) => tipo >= TipoToken.Rock && tipo <= TipoToken.Imp;

    public static bool IsBoardPowerUp(this TipoToken tipo) => tipo >= TipoToken.BoardPowerUp_Dynamite && tipo <= TipoToken.BoardPowerUp_TNTBarrel;
}

/// <summary>
/// Per-piece type data; serializable so a prefab can hold it, and rewritten by Configure on every
/// Init of a pooled token.
/// </summary>
[System.Serializable]
public class TokenInfo
{
    public bool NaoPodeSelecionar = false;
    public TipoToken TipoToken;
    public string TokenSprite;
    /// <summary>
    /// Resets NaoPodeSelecionar, then sets the sprite name and the fall flag for the given type.
    /// The board power-up and LevelItem cases leave PodeCair unchanged, so on a pooled token they
    /// keep the true that ResetToken set.
    /// </summary>
    public void Configure(TipoToken _tipo)
    {
        NaoPodeSelecionar = false;
        TipoToken = _tipo;

        switch (_tipo)
        {
            // An empty sprite name makes TrocaTipo pick a random sprite from the board's
            // AvailableTokens.
            case TipoToken.Token:
                PodeCair = true;
                TokenSprite = "";
                break;
            case TipoToken.Rock:
                PodeCair = false;
                TokenSprite = "rock_01";
                break;
            case TipoToken.StoneLava:
                PodeCair = false;
                TokenSprite = "stone_lava";
                break;
            case TipoToken.Box:
                PodeCair = false;
                TokenSprite = "box";
                break;
            case TipoToken.Metal:
                PodeCair = false;
                TokenSprite = "metal_01";
                break;
            case TipoToken.Imp:
                PodeCair = false;
                TokenSprite = "imp";
                break;
            case TipoToken.Earth:
                PodeCair = true;
                TokenSprite = "earth_01";
                // The Earth types fall but set NaoPodeSelecionar, which makes PodeFocar false, so
                // they cannot be tapped or swapped.
                NaoPodeSelecionar = true;
                break;
            case TipoToken.EarthGoldNugget:
                PodeCair = true;
                TokenSprite = "earth_gold_nugget_1";
                NaoPodeSelecionar = true;
                break;
            case TipoToken.EarthDynamite:
                PodeCair = true;
                TokenSprite = "earth_01";
                NaoPodeSelecionar = true;
                break;
            case TipoToken.EarthTNTBarrel:
                PodeCair = true;
                TokenSprite = "earth_01";
                NaoPodeSelecionar = true;
                break;
            case TipoToken.EarthBomb:
                PodeCair = true;
                TokenSprite = "earth_01";
                NaoPodeSelecionar = true;
                break;
            case TipoToken.Key1:
            case TipoToken.Key2:
            case TipoToken.Key3:
            case TipoToken.Key4:
                PodeCair = true;
                TokenSprite = "key";
                break;
            case TipoToken.Lock1:
            case TipoToken.Lock2:
            case TipoToken.Lock3:
            case TipoToken.Lock4:
                PodeCair = false;
                TokenSprite = "lock";
                break;
            case TipoToken.BoardPowerUp_Dynamite:
                TokenSprite = "dynamite";
                // Guarded so Configure still works when no LevelUI instance exists.
                if (LevelUI.instance)
                    LevelUI.instance.LevelTutorial.TemBonusPowerUp = 1;
                break;
            case TipoToken.BoardPowerUp_Bomb:
                TokenSprite = "bomb";
                if (LevelUI.instance)
                    LevelUI.instance.LevelTutorial.TemBonusPowerUp = 1;
                break;
            case TipoToken.BoardPowerUp_TNTBarrel:
                TokenSprite = "tnt_barrel";
                if (LevelUI.instance)
                    LevelUI.instance.LevelTutorial.TemBonusPowerUp = 1;
                break;
            case TipoToken.Bigrock_01:
                TokenSprite = "bigrock_01_1";
                PodeCair = false;
                break;
            case TipoToken.Bigrock_02:
                TokenSprite = "bigrock_02_1";
                PodeCair = false;
                break;
            case TipoToken.Bigrock_03:
                TokenSprite = "bigrock_03_1";
                PodeCair = false;
                break;
            case TipoToken.Bigrock_04:
                TokenSprite = "bigrock_04_1";
                PodeCair = false;
                break;
            case TipoToken.Bigrock_05:
                TokenSprite = "bigrock_05_1";
                PodeCair = false;
                break;
            case TipoToken.Bigrock_06:
                TokenSprite = "bigrock_06_1";
                PodeCair = false;
                break;
            case TipoToken.Bigrock_07:
                TokenSprite = "bigrock_07_1";
                PodeCair = false;
                break;
            case TipoToken.Bigrock_08:
                TokenSprite = "bigrock_08_1";
                PodeCair = false;
                break;
            case TipoToken.PowerUpHammer:
                TokenSprite = "powerup_hammer";
                PodeCair = true;
                break;
            case TipoToken.PowerUpLightning:
                TokenSprite = "powerup_lighning";
                PodeCair = true;
                break;
            case TipoToken.PowerUpStake:
                TokenSprite = "powerup_stake";
                PodeCair = true;
                break;
            case TipoToken.PowerUpTorch:
                TokenSprite = "powerup_torch";
                PodeCair = true;
                break;
            case TipoToken.PowerUpWand:
                TokenSprite = "powerup_wand";
                PodeCair = true;
                break;
            case TipoToken.PowerUpWhirlwind:
                TokenSprite = "powerup_whirlwind";
                PodeCair = true;
                break;
            // Keeps the previous TokenSprite; Init draws LevelItem pieces with ItemSprite and
            // hides tokenSprite instead.
            case TipoToken.LevelItem:
                break;
        }
    }
    public bool IsKey => TipoToken >= TipoToken.Key1 && TipoToken <= TipoToken.Key4;
    public bool IsOnboardPowerUp => TipoToken >= TipoToken.BoardPowerUp_Dynamite && TipoToken <= TipoToken.BoardPowerUp_TNTBarrel;

    public bool IsEarth => TipoToken >= TipoToken.Earth && TipoToken <= TipoToken.EarthBomb;

    /// <summary>
    /// Defaults to true; only the switch in Configure and the checks in FixedUpdate change it in
    /// this class.
    /// </summary>
    public bool PodeCair = true;
}

/// <summary>
/// Pooled MonoBehaviour for one board piece; most gameplay state is in plain fields read by the
/// board and by the animation callbacks below.
/// </summary>
public class Token : MonoBehaviour
{
	/// <summary>
	/// Update enables it only while EmMovimento is 0 or less, so a moving piece does not receive
	/// clicks.
	/// </summary>
	public BoxCollider2D BoxCollider2D;

	private TokenSelecionadoEffect _TokenSelecionadoEffect;

	private Transform _transform;

	/// <summary>
	/// Assigned in Awake; Update checks its parent and changes its scale for the hover effect.
	/// </summary>
	public Transform cashedTransform;

	[Header("Config")]
	public TokenInfo Info;

	public SpriteRenderer tokenSprite;

	public TokenPowerUpAnimation TokenSpritePowerUpAnimation;

	public SpriteRenderer tokenSpriteUpLayer;

	public SpriteRenderer ItemSprite;

	public ParticleSystem AnimalItemParticle;

	public GameObject FocoPoder;

	public GameObject FocoPoderTop;

	public GameObject NotValid;

	public TextMeshPro EditorLabel;

	public SpriteRenderer LockMask;

	public SpriteRenderer Rock;

	public SpriteRenderer StoneLava;

	public SpriteRenderer Key;

	/// <summary>
	/// Reset to false on spawn; in editor mode FixedUpdate marks such pieces with an "F" label.
	/// </summary>
	public bool TokenFixo;

	[Header("Obstacles")]
	public SpriteRenderer Obstacle;

	[Header("Runtime")]
	public bool IsDying;

	/// <summary>
	/// True while a DOTween move or pop runs on the piece. Update skips its own sliding meanwhile,
	/// and the piece cannot be focused or fall.
	/// </summary>
	public bool AnimandoTween;

	/// <summary>
	/// Set by Derruba; when the piece lands in Update this arms the bounce countdown and is
	/// cleared.
	/// </summary>
	public bool Caindo;

	private bool morrendo;

	public bool IsOnObjective;

	/// <summary>
	/// Frame countdown, not a flag. The Anexasdoem setter sets 5, ResetToken sets 2 and every frame
	/// of sliding sets 1, and Update subtracts 1 per frame. PodeFocar needs 0, so a freshly
	/// attached piece that is already in place becomes selectable 5 Updates later.
	/// </summary>
	public int EmMovimento;

	/// <summary>
	/// Seconds summed in FixedUpdate while the piece has no tab; once the total passes 3 the piece
	/// is despawned.
	/// </summary>
	private float DesanexadoTickCount;

	[SerializeField]
	private BoardTab _anexasdoem;

	[SerializeField]
	private BoardTab _lastanexasdoem;

	[SerializeField]
	private TabObstacle _presoPattern;

	[Header("Move")]
	private float MovimentoTime;

	private float Rotation;

	/// <summary>
	/// Seconds since the piece last moved. Sliding resets it to 0 unless the piece is in a match,
	/// and a swap sets it to -1. FazCombinacao picks the lowest value as the place where a new
	/// power-up appears.
	/// </summary>
	public float TempoParado;

	public bool JaChecouLaterais;

	/// <summary>
	/// Cleared every FixedUpdate and set by FazCombinacao, so pieces in a match keep their
	/// TempoParado while they slide.
	/// </summary>
	private bool Combinando;

	/// <summary>
	/// True during the landing bounce so Update does not shrink the scale back meanwhile.
	/// </summary>
	private bool Quicando;

	[Header("RuntimeConfig")]
	public int TokenID;

	public string tokenname;

	/// <summary>
	/// Type to create on this piece's tab after despawn. OnDespawned passes it on only when it is a
	/// board power-up, and ResetToken resets it to Token.
	/// </summary>
	public TipoToken SpawnAoMorrer;

	[SerializeField]
	private List<Token> CombinandoCom;

	private List<Token> CombinandoComColuna;

	private List<Token> CombinandoComLinha;

	/// <summary>
	/// Partner in a shuffle. FixedUpdate drops the link when the partner is inactive or no longer
	/// points back.
	/// </summary>
	public Token FazendoShuffleCom;

	public Token FazendoSwapCom;

	/// <summary>
	/// Frames left before the landing bounce is tested. A landing sets it to 4 and Derruba clears
	/// it.
	/// </summary>
	private int NeedCheckPrecisaQuicar;

	public Token TokenForCheckHint;

	/// <summary>
	/// True while fading in. Update raises Alpha until 1, and in that time the piece cannot be
	/// focused or fall.
	/// </summary>
	public bool Aparecendo = true;

	/// <summary>
	/// Piece opacity from 0 to 1; UpdateColor multiplies it with the tab sprite's alpha.
	/// </summary>
	public float Alpha = 1f;

	/// <summary>
	/// Scales the Morrendo fade speed in Update; Mata stores its argument here.
	/// </summary>
	public float FadeOutMultiplier = 1f;

	/// <summary>
	/// Scratch lists for CheckCombinandoComSeEstiverNessaPosicao, kept separate from the real match
	/// lists so hint checks do not disturb them.
	/// </summary>
	private List<Token> CombinandoComHintColuna = new List<Token>();

	private List<Token> CombinandoComHintLinha = new List<Token>();

	public BoardTab Anexasdoem
	{
		// Returns the previous tab when no current tab is set, so the result is null only if
		// neither link was ever set.
		get
		{
			if (!_anexasdoem)
			{
				return _lastanexasdoem;
			}
			return _anexasdoem;
		}
		// Keeps the two-way link. It stores the old tab as the previous one and clears that tab's
		// Token only when a different tab is given, then points the new tab back at this piece.
		// Setting null clears the old tab's link, yet reading the property afterwards returns that
		// old tab.
		set
		{
			_lastanexasdoem = _anexasdoem;
			if (_anexasdoem != null && _anexasdoem != value)
			{
				_anexasdoem.Token = null;
			}
			_anexasdoem = value;
			if (_anexasdoem != null)
			{
				_anexasdoem.Token = this;
				_anexasdoem.OldColor = Color.black;
				// Marks the piece as moving for 5 frames so it cannot be tapped before Update has
				// slid it into place.
				EmMovimento = 5;
				// Any re-attachment counts as board movement, so the board's movement timer
				// restarts.
				if (Board.board.LastMovementTickCount > 0f)
				{
					Board.board.LastMovementTickCount = 0f;
				}
			}
		}
	}

	/// <summary>
	/// Links the piece to the portal destination first, then animates. It shrinks over 0.05 s while
	/// moving by -50 in y through GameUtils.Translate, reappears 50 above the destination at zero
	/// scale, and grows back in 0.05 s. AnimandoTween stays true the whole time so Update does not
	/// slide it, and the destination's FallBlockedTickCount is set to 0.2.
	/// </summary>
	internal void TeleportTo(BoardTab portalDestino)
	{
		portalDestino.FallBlockedTickCount = 0.2f;
		Anexasdoem = portalDestino;
		AnimandoTween = true;
		transform.DOMove(GameUtils.Translate(transform.position, 0, -50, 0), 0.05f);
		transform.DOScale(Vector3.zero, 0.05f).OnComplete(delegate
		{
			transform.position = GameUtils.Translate(portalDestino.transform.position, 0, 50, 0);
			transform.localScale = Vector3.zero;
			transform.DOScale(Vector3.one, 0.05f).OnComplete(delegate
			{
				AnimandoTween = false;
			}).SetEase(Ease.InSine);
		});
	}

	public int CombinandoComTotal => CombinandoCom.Count;

	/// <summary>
	/// The setter also updates the visuals. BigRock shows the Rock renderer and spawns Bigrock_01
	/// to Bigrock_08 on the eight neighbours, in the order up-left, up, up-right, left, right,
	/// down-left, down, down-right. Any other value hides Rock and shows Obstacle unless None, with
	/// the chain or first-stage ice sprite. BigRock needs a tab, since it reads Anexasdoem's
	/// neighbours.
	/// </summary>
	public TabObstacle PresoPattern
	{
		get
		{
			return _presoPattern;
		}
		set
		{
			_presoPattern = value;
			if (_presoPattern == TabObstacle.BigRock)
			{
				Rock.gameObject.SetActive(value: true);
				if ((bool)Anexasdoem.UpLeft)
				{
					Anexasdoem.UpLeft.SpawnToken(FadeIn: false, TipoToken.Bigrock_01);
				}
				if ((bool)Anexasdoem.Up)
				{
					Anexasdoem.Up.SpawnToken(FadeIn: false, TipoToken.Bigrock_02);
				}
				if ((bool)Anexasdoem.UpRight)
				{
					Anexasdoem.UpRight.SpawnToken(FadeIn: false, TipoToken.Bigrock_03);
				}
				if ((bool)Anexasdoem.Left)
				{
					Anexasdoem.Left.SpawnToken(FadeIn: false, TipoToken.Bigrock_04);
				}
				if ((bool)Anexasdoem.Right)
				{
					Anexasdoem.Right.SpawnToken(FadeIn: false, TipoToken.Bigrock_05);
				}
				if ((bool)Anexasdoem.DownLeft)
				{
					Anexasdoem.DownLeft.SpawnToken(FadeIn: false, TipoToken.Bigrock_06);
				}
				if ((bool)Anexasdoem.Down)
				{
					Anexasdoem.Down.SpawnToken(FadeIn: false, TipoToken.Bigrock_07);
				}
				if ((bool)Anexasdoem.DownRight)
				{
					Anexasdoem.DownRight.SpawnToken(FadeIn: false, TipoToken.Bigrock_08);
				}
			}
			else
			{
				Rock.gameObject.SetActive(value: false);
				Obstacle.gameObject.SetActive(_presoPattern != TabObstacle.None);
				if (_presoPattern == TabObstacle.Chain)
				{
					Obstacle.sprite = Main.main.LevelSpriteAtlas.GetSprite("chain");
				}
				if (_presoPattern == TabObstacle.Ice)
				{
					Obstacle.sprite = Main.main.LevelSpriteAtlas.GetSprite("ice_01");
				}
			}
			// Keys and level items draw at sorting order 50 when trapped and 52 otherwise, so they
			// are re-sorted after every pattern change.
			if (Info.IsKey)
			{
				ConfigureKeySortingOrder();
			}
			if (Info.TipoToken == TipoToken.LevelItem)
			{
				ConfigureLevelItemSortingOrder();
			}
		}
	}

	/// <summary>
	/// Only tweens Alpha; UpdateColor applies it, and Update despawns the piece at 0 only if
	/// IsDying is also set.
	/// </summary>
	internal void FadeOutWithTween(float duraction = 0.5f)
	{
		DOTween.To(() => Alpha, delegate(float x)
		{
			Alpha = x;
		}, 0f, duraction);
	}

	/// <summary>
	/// Creates the match lists once per pooled object; OnDespawned and CheckCombinandoCom clear
	/// them later.
	/// </summary>
	private void Awake()
	{
		BoxCollider2D = GetComponent<BoxCollider2D>();
		cashedTransform = base.transform;
		_TokenSelecionadoEffect = base.gameObject.GetComponent<TokenSelecionadoEffect>();
		CombinandoCom = new List<Token>();
		CombinandoComLinha = new List<Token>();
		CombinandoComColuna = new List<Token>();
		_transform = base.transform;
		TokenSpritePowerUpAnimation.enabled = false;
	}

	private void Start()
	{
	}

	/// <summary>
	/// Returns false for anything that is not a board power-up, so Mata can go on with a normal
	/// death. A blast within 1 s of the last one during play raises ChainedPowerUps, otherwise the
	/// count restarts at 1. The target tabs are: dynamite, the 4 orthogonal neighbours; bomb, all 8
	/// around; TNT barrel, those 8 plus the 4 tabs two steps away, 12 in all.
	/// </summary>
	private bool ExplodePowerUp()
	{
		if (!Info.IsOnboardPowerUp)
		{
			return false;
		}
		Board.board.SomeHintArrows();
		if (Board.board.LastPowerUpTickCount < 1f && Board.board.Status == BoardStatus.bsPlaying)
		{
			Board.board.ChainedPowerUps++;
		}
		else
		{
			Board.board.ChainedPowerUps = 1;
		}
		Board.board.LastPowerUpTickCount = 0f;
		List<BoardTab> tabs = new List<BoardTab>();
		switch (Info.TipoToken)
		{
		case TipoToken.BoardPowerUp_Dynamite:
			tabs.Add(Anexasdoem.Up);
			tabs.Add(Anexasdoem.Down);
			tabs.Add(Anexasdoem.Left);
			tabs.Add(Anexasdoem.Right);
			break;
		case TipoToken.BoardPowerUp_Bomb:
			tabs.Add(Anexasdoem.Up);
			tabs.Add(Anexasdoem.UpLeft);
			tabs.Add(Anexasdoem.UpRight);
			tabs.Add(Anexasdoem.Left);
			tabs.Add(Anexasdoem.Right);
			tabs.Add(Anexasdoem.Down);
			tabs.Add(Anexasdoem.DownLeft);
			tabs.Add(Anexasdoem.DownRight);
			break;
		case TipoToken.BoardPowerUp_TNTBarrel:
			tabs.Add(Anexasdoem.Up);
			tabs.Add(Anexasdoem.UpLeft);
			tabs.Add(Anexasdoem.UpRight);
			tabs.Add(Anexasdoem.Left);
			tabs.Add(Anexasdoem.Right);
			tabs.Add(Anexasdoem.Down);
			tabs.Add(Anexasdoem.DownLeft);
			tabs.Add(Anexasdoem.DownRight);
			// The ?. chains add null at board edges; the loop below skips null entries.
			tabs.Add(Anexasdoem.Up?.Up);
			tabs.Add(Anexasdoem.Left?.Left);
			tabs.Add(Anexasdoem.Right?.Right);
			tabs.Add(Anexasdoem.Down?.Down);
			break;
		}
		// Each direction has its own delay counter, so particles ripple outward. The column test
		// comes first, so every tab to the right, including the diagonals, shares one counter. For
		// TNT the right side runs UpRight 0.015, Right 0.03, DownRight 0.045, Right.Right 0.06 s,
		// and above, Up gets 0.015 and Up.Up 0.03.
		float delayStep = 0.015f;
		float delayRight = delayStep;
		float delayLeft = delayStep;
		float delayUp = delayStep;
		float delayDown = delayStep;
		float spawnDelay = 0f;
		// Integer Random.Range excludes its upper bound, so the ID is 1 to 99; every particle and
		// obstacle check of this blast receives the same value.
		int explosionID = UnityEngine.Random.Range(1, 100);
		foreach (BoardTab item in tabs)
		{
			if ((bool)item && !item.IsInvisibleOrLocked())
			{
				if (Anexasdoem.Coluna < item.Coluna)
				{
					spawnDelay = delayRight;
					delayRight += delayStep;
				}
				else if (Anexasdoem.Coluna > item.Coluna)
				{
					spawnDelay = delayLeft;
					delayLeft += delayStep;
				}
				else if (Anexasdoem.Linha > item.Linha)
				{
					spawnDelay = delayUp;
					delayUp += delayStep;
				}
				else if (Anexasdoem.Linha < item.Linha)
				{
					spawnDelay = delayDown;
					delayDown += delayStep;
				}
				BombParticle.Spawn(item, spawnDelay, base.transform.position, explosionID);
			}
		}
		PoolManager.Pools["BoardItems"].Spawn("BoardExplosion", base.transform.position, Quaternion.identity);
		Anexasdoem.KillSpecialTokenIfPossible();
		// spawnDelay still holds the delay of the last tab processed in the loop, or 0 if none
		// qualified, and that is used for removing this piece.
		Anexasdoem.ScaleUpDownAndKillToken(spawnDelay);
		switch (Info.TipoToken)
		{
		case TipoToken.BoardPowerUp_Dynamite:
			MasterAudio.PlaySound("sfx_dynamite", 1f, null, 0f);
			MasterAudio.PlaySound("sfx_fireburn", 1f, null, 0.2f);
			break;
		case TipoToken.BoardPowerUp_Bomb:
			MasterAudio.PlaySound("sfx_bomb", 1f, null, 0f);
			MasterAudio.PlaySound("sfx_fireburn", 1f, null, 0.2f);
			MasterAudio.PlaySound("sfx_fireburn", 1f, null, 0.5f);
			break;
		case TipoToken.BoardPowerUp_TNTBarrel:
			MasterAudio.PlaySound("sfx_tnt", 1f, null, 0f);
			MasterAudio.PlaySound("sfx_fireburn", 1f, null, 0.2f);
			MasterAudio.PlaySound("sfx_fireburn", 1f, null, 0.5f);
			MasterAudio.PlaySound("sfx_fireburn", 1f, null, 0.7f);
			break;
		}
		CameraPlay.CurrentCamera = Board.board.BoardCamera;
		// Dynamite gets a 0.05 s pinch and a 0.25 s shockwave, the larger blasts 0.2 s and 1 s.
		if (Info.TipoToken == TipoToken.BoardPowerUp_Dynamite)
		{
			CameraPlay.Pinch(CameraPlay.PosScreenX(base.transform.position), CameraPlay.PosScreenY(base.transform.position), 0.2f, 0.05f);
			CameraPlay.Shockwave(CameraPlay.PosScreenX(base.transform.position), CameraPlay.PosScreenY(base.transform.position), 1f, 0.25f);
		}
		else
		{
			CameraPlay.Pinch(CameraPlay.PosScreenX(base.transform.position), CameraPlay.PosScreenY(base.transform.position), 0.2f, 0.2f);
			CameraPlay.Shockwave(CameraPlay.PosScreenX(base.transform.position), CameraPlay.PosScreenY(base.transform.position), 1f, 1f);
		}
		return true;
	}

	/// <summary>
	/// False for LevelItem and for every type declared from Key1 through Lock4, both keys and
	/// locks.
	/// </summary>
	public bool PodeSerMorto()
	{
		if (Info.TipoToken == TipoToken.LevelItem || (Info.TipoToken >= TipoToken.Key1 && Info.TipoToken <= TipoToken.Lock4))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Stops the key and level-item tweens so they do not keep running on a pooled, inactive
	/// object.
	/// </summary>
	public void OnDisable()
	{
		if (Key.gameObject.activeSelf)
		{
			Key.gameObject.SetActive(value: false);
		}
		StoneLava.gameObject.SetActive(value: false);
		Board.board.TokenList.Remove(this);
		if (Info.TipoToken == TipoToken.LevelItem)
		{
			ItemSprite.transform.DOKill();
		}
		if (Info.IsKey)
		{
			Key.transform.DOKill();
		}
	}

	/// <summary>
	/// Restores a reused pool object to spawn defaults. Going through the PresoPattern setter also
	/// hides Rock and Obstacle. Info still has the previous type here, because Init calls Configure
	/// afterwards.
	/// </summary>
	private void ResetToken()
	{
		IsDying = false;
		base.transform.localScale = Vector3.one;
		base.transform.eulerAngles = Vector3.zero;
		tokenSprite.transform.localScale = Vector3.one;
		Obstacle.transform.localScale = Vector3.one;
		ItemSprite.transform.localScale = Vector3.one;
		ItemSprite.transform.transform.localScale = Vector3.one;
		tokenSprite.transform.localEulerAngles = Vector3.zero;
		ItemSprite.transform.localEulerAngles = Vector3.zero;
		AnimalItemParticle.transform.localScale = Vector3.one;
		Key.gameObject.SetActive(value: false);
		StoneLava.gameObject.SetActive(value: false);
		Rock.gameObject.SetActive(value: false);
		ItemSprite.gameObject.SetActive(value: false);
		ItemSprite.enabled = true;
		tokenSprite.enabled = true;
		Quicando = false;
		IsOnObjective = false;
		TokenFixo = false;
		JaChecouLaterais = false;
		Info.PodeCair = true;
		Aparecendo = true;
		AnimandoTween = false;
		Morrendo = false;
		FadeOutMultiplier = 1f;
		EmMovimento = 2;
		TempoParado = 0f;
		tokenSprite.sortingOrder = 5;
		Rotation = 0f;
		Board.board.ParadoTickCount = 0f;
		PresoPattern = TabObstacle.None;
		SpawnAoMorrer = TipoToken.Token;
		tokenSprite.color = Color.white;
	}

	/// <summary>
	/// Pool callback. ResetToken runs before Token.Spawn calls Init on the same object.
	/// </summary>
	public void OnSpawned()
	{
		ResetToken();
		Board.board.TokenList.Add(this);
	}

	/// <summary>
	/// Pool callback, run when Extermina despawns. It queues the death power-up, detaches, credits
	/// goals outside editor mode, leaves the board lists and clears key or lock slots.
	/// </summary>
	public void OnDespawned()
	{
		TokenSpritePowerUpAnimation.enabled = false;
		if (Info.TipoToken.IsBoardPowerUp())
		{
			Debug.Log("");
		}
		// Runs while Anexasdoem can still resolve, through the previous-tab fallback, to the tab
		// the piece last held.
		if (SpawnAoMorrer.IsBoardPowerUp())
		{
			Anexasdoem.SpawnTokenOnNextFrame = SpawnAoMorrer;
		}
		// Goes through the setter only when the tab still points at this piece; otherwise only the
		// field is cleared, so a tab that already holds another piece keeps it. After Extermina
		// the tab link is already null, so the else branch runs.
		if (Anexasdoem?.Token == this)
		{
			Anexasdoem = null;
		}
		else
		{
			_anexasdoem = null;
		}
		// All four Earth types credit the same Earth goal; EarthGoldNugget credits GoldNugget
		// instead.
		if (!Board.board.EditorMode)
		{
			switch (Info.TipoToken)
			{
			case TipoToken.Metal:
				LevelUI.instance.LevelGoals.CollectGoal(BoardGoalType.Metal);
				break;
			case TipoToken.Rock:
				LevelUI.instance.LevelGoals.CollectGoal(BoardGoalType.Rock);
				break;
			case TipoToken.Box:
				LevelUI.instance.LevelGoals.CollectGoal(BoardGoalType.Box);
				break;
			case TipoToken.EarthGoldNugget:
				LevelUI.instance.LevelGoals.CollectGoal(BoardGoalType.GoldNugget);
				break;
			case TipoToken.Earth:
			case TipoToken.EarthBomb:
			case TipoToken.EarthTNTBarrel:
			case TipoToken.EarthDynamite:
				LevelUI.instance.LevelGoals.CollectGoal(BoardGoalType.Earth);
				break;
			}
		}
		CombinandoCom.Clear();
		CombinandoComColuna.Clear();
		CombinandoComLinha.Clear();
		Board.board.TokenList.Remove(this);
		Board.board.ImpList.Remove(this);
		Board.board.AnimalsItemsList.Remove(this);
		// Only plain tokens are counted, as Init adds only them to TotalTokensLivres.
		if (Info.TipoToken == TipoToken.Token)
		{
			Board.board.TotalTokensLivres--;
		}
		// Clearing the slot makes the editor label of the partner key or lock turn red in
		// FixedUpdate.
		switch (Info.TipoToken)
		{
		case TipoToken.Key1:
			Board.board.Key1 = null;
			break;
		case TipoToken.Key2:
			Board.board.Key2 = null;
			break;
		case TipoToken.Key3:
			Board.board.Key3 = null;
			break;
		case TipoToken.Key4:
			Board.board.Key4 = null;
			break;
		case TipoToken.Lock1:
			Board.board.Lock1 = null;
			break;
		case TipoToken.Lock2:
			Board.board.Lock2 = null;
			break;
		case TipoToken.Lock3:
			Board.board.Lock3 = null;
			break;
		case TipoToken.Lock4:
			Board.board.Lock4 = null;
			break;
		}
		AnimalItemParticle.Stop();
	}

	/// <summary>
	/// The key is drawn by the separate Key renderer, so the base sprite is hidden.
	/// </summary>
	public void ShowAndAnimateKey()
	{
		Key.gameObject.SetActive(value: true);
		tokenSprite.enabled = false;
		ConfigureKeySortingOrder();
	}

	public void ConfigureLevelItemSortingOrder()
	{
		ItemSprite.sortingOrder = ((PresoPattern != TabObstacle.None) ? 50 : 52);
	}

	private void ConfigureKeySortingOrder()
	{
		if (PresoPattern == TabObstacle.None)
		{
			Key.sortingOrder = 52;
			Key.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 52;
		}
		else
		{
			Key.sortingOrder = 50;
			Key.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 50;
		}
	}

	/// <summary>
	/// Picks one live plain token that can fall right now, each with equal chance, or returns null
	/// if there is none.
	/// </summary>
	public static Token RandomToken()
	{
		List<Token> candidates = new List<Token>();
		foreach (Token token in Board.board.TokenList)
		{
			if ((bool)token && token.PodeCair() && token.Info.TipoToken == TipoToken.Token)
			{
				candidates.Add(token);
			}
		}
		if (candidates.Count > 0)
		{
			return candidates[Random.Range(0, candidates.Count)];
		}
		return null;
	}

	/// <summary>
	/// Picks at random among non-plain pieces that are settled: not fading in, not animating, not
	/// dying and with no tween on the transform. Returns null when none qualify.
	/// </summary>
	public static Token RandomTokenPreso()
	{
		List<Token> available = new List<Token>();
		List<Token> locked = new List<Token>();
		foreach (Token token in Board.board.TokenList)
		{
			if (!token || token.Info.TipoToken == TipoToken.Token)
			{
				continue;
			}
			if (!token.Aparecendo && !token.AnimandoTween && !token.Morrendo && !DOTween.IsTweening(token.transform) && !token.IsDying)
			{
				available.Add(token);
			}
			else if ((bool)token && token.Info.TipoToken == TipoToken.Token && (token.PresoPattern != TabObstacle.None || token.Anexasdoem.GoldTile > 0))
			{
				locked.Add(token);
			}
		}
		if (available.Count > 0)
		{
			return available[Random.Range(0, available.Count)];
		}
		if (locked.Count > 0)
		{
			return locked[Random.Range(0, locked.Count)];
		}
		return null;
	}

	/// <summary>
	/// The click sound plays before the checks below, so it sounds even when the tap is then
	/// ignored. _LastTokenTouched is the caller's selection, changed through ref.
	/// </summary>
	public void OnTokenTouch(ref Token _LastTokenTouched)
	{
		switch (PresoPattern)
		{
		case TabObstacle.Chain:
			MasterAudio.PlaySound("sfx_chain_click");
			break;
		case TabObstacle.Ice:
			MasterAudio.PlaySound("sfx_ice_click");
			break;
		default:
			MasterAudio.PlaySound("sfx_token_click");
			break;
		}
		if (Board.board.Status != BoardStatus.bsPlaying || Main.main.BlockedUITickCount > 0f || !Board.board.HasMovementsAvailable() || !Board.board.HasTimeLeft() || EventSystem.current.IsPointerOverGameObject())
		{
			return;
		}
		// A board power-up tapped while it is already the selection explodes.
		if (Info.TipoToken >= TipoToken.BoardPowerUp_Dynamite && Info.TipoToken <= TipoToken.BoardPowerUp_TNTBarrel && _LastTokenTouched == this)
		{
			ExplodePowerUp();
		}
		// An adjacent earlier selection makes a swap and clears the selection. Otherwise a tap on
		// the selected piece deselects it and a tap on any other piece selects it.
		if (PodeFocar())
		{
			if (EstaDoLadinho(_LastTokenTouched))
			{
				TrocaPosicoes(_LastTokenTouched);
				_LastTokenTouched = null;
				return;
			}
			_LastTokenTouched = ((_LastTokenTouched != this) ? this : null);
		}
	}

	/// <summary>
	/// Drag path: moving onto an orthogonal neighbour of the selected piece swaps them, with no
	/// sound and no board-state checks here.
	/// </summary>
	public void OnTokenTouchEnter(ref Token _LastTokenTouched)
	{
		if (PodeFocar() && _LastTokenTouched != null)
		{
			if (EstaDoLadinho(_LastTokenTouched))
			{
				TrocaPosicoes(_LastTokenTouched);
				_LastTokenTouched = null;
			}
		}
	}

	/// <summary>
	/// Swaps the tab links, then tweens both pieces for 0.2 s. Only the first swap's tween calls
	/// AcabouSwap; the Voltando swap that undoes a failed move does not, so an undo cannot start
	/// another check.
	/// </summary>
	private void TrocaPosicoes(Token trocaCom, bool Voltando = false)
	{
		if (!Board.board.HasMovementsAvailable() || !Board.board.HasTimeLeft())
		{
			return;
		}
		// -1 puts both pieces below any other TempoParado, so FazCombinacao picks one of them as
		// the spot for a new power-up.
		trocaCom.TempoParado = -1f;
		TempoParado = -1f;
		Board.board.ParadoTickCount = 0f;
		FazendoSwapCom = trocaCom;
		trocaCom.FazendoSwapCom = this;
		BoardTab otherTab = trocaCom.Anexasdoem;
		BoardTab ownTab = Anexasdoem;
		// Both links are cleared first. If instead this piece were attached to otherTab first,
		// attaching the partner to ownTab would make the setter clear otherTab.Token, which by
		// then points at this piece.
		trocaCom.Anexasdoem = null;
		Anexasdoem = null;
		Anexasdoem = otherTab;
		trocaCom.Anexasdoem = ownTab;
		otherTab.Token = this;
		ownTab.Token = trocaCom;
		if (!Voltando)
		{
			transform.DOMove(trocaCom.transform.position, 0.2f).SetEase(Ease.OutSine).OnStart(delegate
			{
				AnimandoTween = true;
			})
				.OnComplete(delegate
				{
					AnimandoTween = false;
					AcabouSwap();
				});
		}
		else
		{
			transform.DOMove(trocaCom.transform.position, 0.2f).SetEase(Ease.OutSine).OnStart(delegate
			{
				AnimandoTween = true;
			})
				.OnComplete(delegate
				{
					AnimandoTween = false;
				});
		}
		trocaCom.transform.DOMove(transform.position, 0.2f).SetEase(Ease.OutSine).OnStart(delegate
		{
			trocaCom.AnimandoTween = true;
		})
			.OnComplete(delegate
			{
				trocaCom.AnimandoTween = false;
			});
		MasterAudio.PlaySound("sfx_token_swap");
		MasterAudio.PlaySound("sfx_token_move");
	}

	/// <summary>
	/// Settles both tweens, then looks for matches from both new positions. With no match, a
	/// swapped power-up explodes, or else the pieces swap back with the wrong-move sound; that
	/// branch returns without calling FezMovimentoValido.
	/// </summary>
	private void AcabouSwap()
	{
		Board.board.ParadoTickCount = 0f;
		Board.board.CheckNoMoreMoves = 0f;
		AnimandoTween = false;
		FazendoSwapCom.AnimandoTween = false;
		TempoParado = 0f;
		FazendoSwapCom.TempoParado = 0f;
		CheckCombinandoCom();
		FazendoSwapCom.CheckCombinandoCom();
		DOTween.Kill(transform, complete: true);
		DOTween.Kill(FazendoSwapCom.transform, complete: true);
		if (CombinandoComTotal == 0 && FazendoSwapCom.CombinandoComTotal == 0)
		{
			if (Info.IsOnboardPowerUp)
			{
				ExplodePowerUp();
				if (FazendoSwapCom.Info.IsOnboardPowerUp)
				{
					FazendoSwapCom.ExplodePowerUp();
				}
			}
			else if (FazendoSwapCom.Info.IsOnboardPowerUp)
			{
				FazendoSwapCom.ExplodePowerUp();
			}
			else
			{
				TrocaPosicoes(FazendoSwapCom, Voltando: true);
				MasterAudio.PlaySound("sfx_wrong_move");
			}
			FazendoSwapCom.FazendoSwapCom = null;
			FazendoSwapCom = null;
			return;
		}
		if (Info.IsOnboardPowerUp)
		{
			ExplodePowerUp();
		}
		if (FazendoSwapCom.Info.IsOnboardPowerUp)
		{
			FazendoSwapCom.ExplodePowerUp();
		}
		// Each run is kept only with two or more partners, so a total above 1 means at least a
		// three-piece line. Re-checking each partner fills its own list, which lets FazCombinacao
		// join crossing lines such as L or T shapes.
		if (CombinandoComTotal > 1)
		{
			foreach (Token item in CombinandoCom)
			{
				item.CheckCombinandoCom();
			}
			FazCombinacao();
		}
		if (FazendoSwapCom.CombinandoComTotal > 1)
		{
			foreach (Token item2 in FazendoSwapCom.CombinandoCom)
			{
				item2.CheckCombinandoCom();
			}
			FazendoSwapCom.FazCombinacao();
		}
		FazendoSwapCom.CombinandoCom.Clear();
		CombinandoCom.Clear();
		FazendoSwapCom.FazendoSwapCom = null;
		FazendoSwapCom = null;
		Board.board.FezMovimentoValido();
	}

	/// <summary>
	/// True only for the four orthogonal neighbours. For a piece at column 3, row 5, those are
	/// (3,4), (2,5), (3,6) and (4,5); diagonals, null and pieces without a tab give false.
	/// </summary>
	private bool EstaDoLadinho(Token tokenSelecionado)
	{
		if (tokenSelecionado == null || !tokenSelecionado.Anexasdoem)
		{
			return false;
		}
		if ((tokenSelecionado.Anexasdoem.Coluna != Anexasdoem.Coluna || tokenSelecionado.Anexasdoem.Linha != Anexasdoem.Linha - 1) && (tokenSelecionado.Anexasdoem.Coluna != Anexasdoem.Coluna - 1 || tokenSelecionado.Anexasdoem.Linha != Anexasdoem.Linha) && (tokenSelecionado.Anexasdoem.Coluna != Anexasdoem.Coluna || tokenSelecionado.Anexasdoem.Linha != Anexasdoem.Linha + 1) && (tokenSelecionado.Anexasdoem.Coluna != Anexasdoem.Coluna + 1 || tokenSelecionado.Anexasdoem.Linha != Anexasdoem.Linha))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Uses the light PodeFocar check, which ignores obstacles and PodeCair, so chained or iced
	/// plain tokens can still be part of a match.
	/// </summary>
	public bool PodeCombinar()
	{
		if (PodeFocar(_ChecagemCompleta: false) && Info.TipoToken == TipoToken.Token)
		{
			return !IsDying;
		}
		return false;
	}

	/// <summary>
	/// The base test needs a still, attached, fully visible piece that is not animating, dying or
	/// marked NaoPodeSelecionar. The full check also needs no obstacle and Info.PodeCair.
	/// </summary>
	public bool PodeFocar(bool _ChecagemCompleta = true)
	{
		bool result = EmMovimento == 0 && !Morrendo && Anexasdoem != null && !Aparecendo && !AnimandoTween && !Info.NaoPodeSelecionar && !IsDying;
		if (_ChecagemCompleta)
		{
			return result && PresoPattern == TabObstacle.None && Info.PodeCair;
		}
		return result;
	}

	/// <summary>
	/// Per physics step: clears Combinando, counts time without a tab, checks the shuffle partner,
	/// draws editor labels, shows power-up highlights and sets the counter-rotation.
	/// </summary>
	public void FixedUpdate()
	{
		Combinando = false;
		if (!Anexasdoem)
		{
			DesanexadoTickCount += Time.deltaTime;
			if (DesanexadoTickCount > 3f)
			{
				Extermina();
			}
		}
		if (FazendoShuffleCom != null && (!FazendoShuffleCom.gameObject.activeSelf || FazendoShuffleCom.FazendoShuffleCom != this))
		{
			FazendoShuffleCom = null;
		}
		// In editor mode a piece whose tab points at another piece is left over, so it is
		// despawned and deactivated. Keys and locks then show their number, in red when the
		// matching lock or key slot is empty; a key or lock label replaces the "F" of TokenFixo.
		if (Board.board.EditorMode && !Board.board.Editor.FadingOut)
		{
			GetComponent<Collider2D>().enabled = false;
			if (Anexasdoem != null && Anexasdoem.Token != this)
			{
				if (PoolManager.Pools["BoardItems"].IsSpawned(base.transform))
				{
					PoolManager.Pools["BoardItems"].Despawn(base.transform);
				}
				base.gameObject.SetActive(value: false);
				return;
			}
			EditorLabel.gameObject.SetActive(value: false);
			if (TokenFixo)
			{
				EditorLabel.color = Color.white;
				EditorLabel.gameObject.SetActive(value: true);
				EditorLabel.text = "F";
			}
			switch (Info.TipoToken)
			{
			case TipoToken.Key1:
				EditorLabel.gameObject.SetActive(value: true);
				EditorLabel.text = "1";
				EditorLabel.color = ((Board.board.Lock1 == null) ? Color.red : Color.white);
				break;
			case TipoToken.Key2:
				EditorLabel.gameObject.SetActive(value: true);
				EditorLabel.text = "2";
				EditorLabel.color = ((Board.board.Lock2 == null) ? Color.red : Color.white);
				break;
			case TipoToken.Key3:
				EditorLabel.gameObject.SetActive(value: true);
				EditorLabel.text = "3";
				EditorLabel.color = ((Board.board.Lock3 == null) ? Color.red : Color.white);
				break;
			case TipoToken.Key4:
				EditorLabel.gameObject.SetActive(value: true);
				EditorLabel.text = "4";
				EditorLabel.color = ((Board.board.Lock4 == null) ? Color.red : Color.white);
				break;
			case TipoToken.Lock1:
				EditorLabel.gameObject.SetActive(value: true);
				EditorLabel.text = "1";
				EditorLabel.color = ((Board.board.Key1 == null) ? Color.red : Color.yellow);
				break;
			case TipoToken.Lock2:
				EditorLabel.gameObject.SetActive(value: true);
				EditorLabel.text = "2";
				EditorLabel.color = ((Board.board.Key2 == null) ? Color.red : Color.yellow);
				break;
			case TipoToken.Lock3:
				EditorLabel.gameObject.SetActive(value: true);
				EditorLabel.text = "3";
				EditorLabel.color = ((Board.board.Key3 == null) ? Color.red : Color.yellow);
				break;
			case TipoToken.Lock4:
				EditorLabel.gameObject.SetActive(value: true);
				EditorLabel.text = "4";
				EditorLabel.color = ((Board.board.Key4 == null) ? Color.red : Color.yellow);
				break;
			}
		}
		// A plain token with its fall flag cleared can fall again after one second standing still.
		if (Info.TipoToken == TipoToken.Token && !Info.PodeCair && TempoParado >= 1f)
		{
			Info.PodeCair = true;
		}
		if ((bool)LevelPowerUpBar.instance)
		{
			if (LevelPowerUpBar.instance.ActivePowerUp == null)
			{
				FocoPoder.gameObject.SetActive(value: false);
				FocoPoderTop.gameObject.SetActive(value: false);
				NotValid.gameObject.SetActive(value: false);
			}
			else
			{
				// Wand and Trident mark affected pieces with FocoPoder, Hammer with FocoPoderTop,
				// and NotValid appears when the hovered piece is not affected.
				FocoPoder.gameObject.SetActive((LevelPowerUpBar.instance.ActivePowerUp.PowerUp == LevelPowerUps.Wand || LevelPowerUpBar.instance.ActivePowerUp.PowerUp == LevelPowerUps.Trident) && LevelPowerUpBar.instance.TokensAfetados.Contains(this));
				FocoPoderTop.gameObject.SetActive(LevelPowerUpBar.instance.ActivePowerUp.PowerUp == LevelPowerUps.Hammer && LevelPowerUpBar.instance.TokensAfetados.Contains(this));
				NotValid.gameObject.SetActive(Board.board.TokenMouseOver == this && !LevelPowerUpBar.instance.TokensAfetados.Contains(this));
			}
		}
		_TokenSelecionadoEffect.Active = Anexasdoem != null && (Board.board.TokenTouch1 == this || Board.board.TokenTouch2 == this);
		// Sets local Euler angles to the negated board angles, with Rotation added to the board's
		// z before negating; TweenRotation sets Rotation.
		_transform.localEulerAngles = -new Vector3(Board.board.cachedTransform.localEulerAngles.x, Board.board.cachedTransform.localEulerAngles.y, Board.board.cachedTransform.localEulerAngles.z + Rotation);
		VerificaCoisasChegaramNoFinalDaTela();
	}

	/// <summary>
	/// Checks once per physics step whether a key or level item has reached the bottom of its
	/// column, not during a swap and only while its tab's PortalIN is not positive.
	/// </summary>
	private void VerificaCoisasChegaramNoFinalDaTela()
	{
		// The key check has no tab guard of its own; ArrivedOnBottom returns false without a tab,
		// and the && stops evaluation there.
		if (Info.IsKey && ArrivedOnBottom() && EmMovimento == 0 && !FazendoSwapCom && Anexasdoem.PortalIN <= 0)
		{
			// The piece leaves its tab and is despawned at the end of this block, so the whole
			// unlock animation runs on the pooled KeyFound object and on the captured lock.
			Desanexa();
			MasterAudio.PlaySound("levelitem_found");
			Transform KeyFound = PoolManager.Pools["BoardItems"].Spawn("KeyFound", base.transform.position, Quaternion.identity);
			KeyFound.GetComponent<SpriteRenderer>().sprite = Main.main.LevelSpriteAtlas.GetSprite("key");
			KeyFound.GetComponent<SpriteRenderer>().color = Color.white;
			// Key1 goes to Lock1, Key2 to Lock2, Key3 to Lock3 and any other key to Lock4; that
			// lock must exist, since its position is read at once.
			Token Destino = ((Info.TipoToken == TipoToken.Key1) ? Board.board.Lock1 : ((Info.TipoToken == TipoToken.Key2) ? Board.board.Lock2 : ((Info.TipoToken != TipoToken.Key3) ? Board.board.Lock4 : Board.board.Lock3)));
			// From 0 to 1 s the key grows to 1.2. From 1 to 3 s it flies near the lock, shrinks to
			// 0.8 and turns -687 degrees. At 3.1 s it starts a 1 s final approach and the lock
			// mask appears.
			KeyFound.transform.DOScale(Vector3.one * 1.2f, 1f).SetEase(Ease.InOutBack);
			KeyFound.transform.DOMove(GameUtils.Translate(Destino.transform.position, -100, -13, -100), 2f).SetDelay(1f).SetEase(Ease.InOutSine);
			KeyFound.transform.DOScale(Vector3.one * 0.8f, 2f).SetDelay(1f).SetEase(Ease.InOutBack);
			KeyFound.transform.DOLocalRotate(new Vector3(0f, 0f, -687f), 2f, RotateMode.FastBeyond360).SetDelay(1f)
				.SetEase(Ease.InOutCirc);
			KeyFound.transform.DOMove(GameUtils.Translate(Destino.transform.position, -14, -6, -1), 1f).SetDelay(3.1f).SetEase(Ease.InOutSine)
				.OnStart(delegate
				{
					Destino.LockMask.gameObject.SetActive(value: true);
				})
				.OnComplete(delegate
				{
					MasterAudio.PlaySound("padlock_open");
					// After the padlock sound the key squashes for 0.5 s. It then slides 50 units
					// left, the lock shows lock_open, the key fades over 1 s, and the lock fades
					// over 0.5 s before its tab runs UnlockLock.
					KeyFound.transform.DOScale(new Vector3(0.8f, 0.7f, 0.8f), 0.5f).SetEase(Ease.InOutBack).OnComplete(delegate
					{
						KeyFound.transform.DOMove(new Vector3(-50f, 0f, 0f), 0.2f).SetRelative();
						Destino.tokenSprite.sprite = Main.main.LevelSpriteAtlas.GetSprite("lock_open");
						KeyFound.GetComponent<SpriteRenderer>().DOFade(0f, 1f);
						DOTween.To(() => Destino.Alpha, delegate(float x)
						{
							Destino.Alpha = x;
						}, 0f, 0.5f);
						Destino.LockMask.DOFade(0f, 0.5f).OnComplete(delegate
						{
							Destino.Anexasdoem.UnlockLock();
						});
					});
				});
			Extermina();
		}
		if (Info.TipoToken == TipoToken.LevelItem && ArrivedOnBottom() && EmMovimento == 0 && !FazendoSwapCom && (bool)Anexasdoem && Anexasdoem.PortalIN <= 0)
		{
			LevelItemArrivedOnScreenBottom();
		}
	}

	public void LevelItemArrivedOnScreenBottom()
	{
		LevelUI.instance.LevelGoals.CollectLevelItem(this);
		Extermina();
	}

	/// <summary>
	/// Only level items and keys qualify, and only when the current tab is not a portal.
	/// </summary>
	internal bool PodePularLinhasEmBranco()
	{
		if (Info.TipoToken == TipoToken.LevelItem || Info.IsKey)
		{
			return !Anexasdoem.IsPortal;
		}
		return false;
	}

	/// <summary>
	/// Scans every row below in the same column. Invisible or locked tabs are skipped, and each
	/// other tab must hold a lock. For a piece in row 6 of 9, rows 7 and 8 are checked: row 7
	/// invisible and row 8 holding Lock2 gives true. On the last row the loop is empty and the
	/// result is true.
	/// </summary>
	private bool ArrivedOnBottom()
	{
		if (!Anexasdoem)
		{
			return false;
		}
		bool result = true;
		for (int i = Anexasdoem.Linha + 1; i <= Board.board.Info.TotalLinhas - 1; i++)
		{
			if (!Board.board.Tabs[Anexasdoem.Coluna, i].IsInvisibleOrLocked())
			{
				if (!Board.board.Tabs[Anexasdoem.Coluna, i].Token || !Board.board.Tabs[Anexasdoem.Coluna, i].Token.Info.TipoToken.IsLock())
				{
					result = false;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Keeps the sprite's RGB and sets alpha to tab alpha times Alpha; for example 0.5 times 0.8
	/// gives 0.4. That color is copied to every overlay renderer. It needs a tab.
	/// </summary>
	private void UpdateColor()
	{
		tokenSprite.color = new Color(tokenSprite.color.r, tokenSprite.color.g, tokenSprite.color.b, Anexasdoem.TabSprite.color.a * Alpha);
		Obstacle.color = tokenSprite.color;
		ItemSprite.color = tokenSprite.color;
		StoneLava.color = tokenSprite.color;
		Key.color = tokenSprite.color;
		Rock.color = tokenSprite.color;
	}

	/// <summary>
	/// Per frame: hover scaling, timers, fading in and out, then sliding toward the tab.
	/// </summary>
	private void Update()
	{
		JaChecouLaterais = false;
		BoxCollider2D.enabled = EmMovimento <= 0;
		if (Anexasdoem != null)
		{
			UpdateColor();
			if (!Morrendo && !Aparecendo && !AnimandoTween && (bool)cashedTransform.parent)
			{
				// Hover grows the scale by 0.5 per second up to 1.1, so from 1.0 it takes 0.2 s.
				// Without hover it shrinks back at the same rate, unless bouncing.
				if (Board.board.TokenMouseOver == this && PodeFocar() && !LevelPowerUpBar.instance.ActivePowerUp)
				{
					cashedTransform.localScale += Vector3.one * (Time.deltaTime / 2f);
					if (cashedTransform.localScale.x > 1.1f)
					{
						cashedTransform.localScale = Vector3.one * 1.1f;
					}
				}
				else if (!Quicando && cashedTransform.localScale != Vector3.one)
				{
					cashedTransform.localScale -= Vector3.one * (Time.deltaTime / 2f);
					if (cashedTransform.localScale.x < 1f)
					{
						cashedTransform.localScale = Vector3.one;
					}
				}
			}
		}
		TempoParado += Time.deltaTime;
		if (EmMovimento > 0)
		{
			MovimentoTime += Time.deltaTime;
		}
		else
		{
			// Falls back toward 0 once the piece stops, so MovimentoTime is the net time spent
			// moving.
			MovimentoTime = ((MovimentoTime > 0f) ? (MovimentoTime - Time.deltaTime) : 0f);
		}
		// Everything below runs only while the board is playing.
		if (!Board.board.isPlaying())
		{
			return;
		}
		if (NeedCheckPrecisaQuicar > 0)
		{
			NeedCheckPrecisaQuicar--;
			// The bounce waits 4 frames after landing and plays only if the piece moved for more
			// than 0.05 s. Two yoyo loops of 0.1 s stretch y to 1.15 and back.
			if (NeedCheckPrecisaQuicar == 0 && MovimentoTime > 0.05f)
			{
				transform.DOScale(new Vector3(1f, 1.15f, 1f), 0.1f).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo)
					.OnStart(delegate
					{
						Quicando = true;
					})
					.OnComplete(delegate
					{
						Quicando = false;
					});
			}
		}
		if (EmMovimento > 0)
		{
			EmMovimento--;
		}
		if (Morrendo)
		{
			// Alpha drops by FadeOutSpeed times FadeOutMultiplier per second; with a speed of 2
			// and multiplier 1 the fade takes 0.5 s before despawn.
			Alpha -= Time.deltaTime * Board.board.Configuration.FadeOutSpeed * FadeOutMultiplier;
			if (Alpha <= 0f)
			{
				Extermina();
				return;
			}
		}
		// Covers tween-driven deaths such as KilledInMatch, where Alpha is tweened to 0 and Mata
		// may have returned early.
		if (IsDying && Alpha <= 0f)
		{
			Extermina();
			return;
		}
		if (Aparecendo)
		{
			// When the fade-in completes, the board checks which pieces need to fall, since a
			// piece cannot fall while fading in.
			Alpha += Time.deltaTime * Board.board.AparecendoSpeed;
			if (Alpha > 1f)
			{
				Alpha = 1f;
				Aparecendo = false;
				Board.board.CheckTokensThatNeedFall();
			}
		}
		// Reads the field, not the property, so a detached piece does not slide toward the tab
		// that the getter would still return.
		if (!(_anexasdoem != null) || FazendoShuffleCom != null || AnimandoTween || FazendoSwapCom != null || Board.board.FazendoShuffle)
		{
			return;
		}
		if (_transform.position.y != Anexasdoem.CachedTransform.position.y || _transform.position.x != Anexasdoem.CachedTransform.position.x)
		{
			if (_transform.position.y != Anexasdoem.CachedTransform.position.y)
			{
				// Falling moves down at QuedaSpeed and snaps exactly onto the tab's y, so the
				// float comparisons above hold once it arrives. The landing sound depends on ice,
				// Earth type or neither.
				if (_transform.position.y > Anexasdoem.CachedTransform.position.y)
				{
					_transform.Translate(0f, 0f - Time.deltaTime * Board.board.Configuration.QuedaSpeed, 0f);
					Board.board.ParadoTickCount = 0f;
					if (_transform.position.y < Anexasdoem.CachedTransform.position.y)
					{
						_transform.position = new Vector3(_transform.position.x, Anexasdoem.CachedTransform.position.y, _transform.position.z);
						if (Caindo)
						{
							NeedCheckPrecisaQuicar = 4;
						}
						Caindo = false;
						if (PresoPattern == TabObstacle.Ice)
						{
							MasterAudio.PlaySound("sfx_ice_move");
						}
						else if (Info.IsEarth)
						{
							MasterAudio.PlaySound("sfx_earth_move");
						}
						else
						{
							MasterAudio.PlaySound("sfx_token_move");
						}
					}
				}
				else
				{
					// A piece below its tab rises at 300 units per second and is clamped 30 above
					// the tab. On the next frame it is above and falls back, so rising ends in a
					// normal landing.
					_transform.Translate(0f, Time.deltaTime * 300f, 0f);
					Board.board.ParadoTickCount = 0f;
					if (_transform.position.y > Anexasdoem.CachedTransform.position.y + 30f)
					{
						_transform.position = new Vector3(_transform.position.x, Anexasdoem.CachedTransform.position.y + 30f, _transform.position.z);
					}
				}
				if (!Combinando)
				{
					TempoParado = 0f;
				}
				EmMovimento = 1;
			}
		}
		// Sideways sliding uses the same speed and snapping; one frame can move both axes, but
		// only vertical arrival counts as a landing.
		if (_transform.position.x != Anexasdoem.CachedTransform.position.x)
		{
			if (_transform.position.x < Anexasdoem.CachedTransform.position.x)
			{
				_transform.Translate(Time.deltaTime * Board.board.Configuration.QuedaSpeed, 0f, 0f);
				Board.board.ParadoTickCount = 0f;
				if (_transform.position.x > Anexasdoem.CachedTransform.position.x)
				{
					_transform.position = new Vector3(Anexasdoem.CachedTransform.position.x, _transform.position.y, _transform.position.z);
				}
			}
			else
			{
				_transform.Translate(0f - Time.deltaTime * Board.board.Configuration.QuedaSpeed, 0f, 0f);
				Board.board.ParadoTickCount = 0f;
				if (_transform.position.x < Anexasdoem.CachedTransform.position.x)
				{
					_transform.position = new Vector3(Anexasdoem.CachedTransform.position.x, _transform.position.y, _transform.position.z);
				}
			}
			EmMovimento = 1;
			if (Board.board.LastMovementTickCount > 0f)
			{
				Board.board.LastMovementTickCount = 0f;
			}
			if (!Combinando)
			{
				TempoParado = 0f;
			}
		}
	}

	/// <summary>
	/// Resets the board's hint timer, triggers the special item on a gold or grass tab, and for
	/// plain tokens hits obstacles on the four orthogonal tabs. JaChecouLaterais limits that hit to
	/// once per frame, because Update clears it each frame.
	/// </summary>
	public void CheckGoldTileObjectiveParticleAnexadoLaterais(bool quebraLaterais = true, bool KilledInMatch = false, int explosionID = 0)
	{
		Board.board.HintTickCount = 0f;
		if (Info.TipoToken == TipoToken.Token && (bool)Anexasdoem && (Anexasdoem.GoldTile > 0 || Anexasdoem.Grass))
		{
			Anexasdoem.KillSpecialTokenIfPossible();
		}
		if (Info.TipoToken == TipoToken.Token && quebraLaterais && !JaChecouLaterais)
		{
			QuebraAnexadoLaterais(true, explosionID);
		}
	}

	/// <summary>
	/// Clears the pattern, which hides Rock, then despawns whatever piece holds each of the eight
	/// surrounding tabs and lets each of them hit its neighbours.
	/// </summary>
	public void RemoveBigRock()
	{
		PresoPattern = TabObstacle.None;
		if ((bool)Anexasdoem)
		{
			if ((bool)Anexasdoem && (bool)Anexasdoem.UpLeft && (bool)Anexasdoem.UpLeft.Token)
			{
				Anexasdoem.UpLeft.Token.Extermina(true);
			}
			if ((bool)Anexasdoem && (bool)Anexasdoem.Up && (bool)Anexasdoem.Up.Token)
			{
				Anexasdoem.Up.Token.Extermina(true);
			}
			if ((bool)Anexasdoem && (bool)Anexasdoem.UpRight && (bool)Anexasdoem.UpRight.Token)
			{
				Anexasdoem.UpRight.Token.Extermina(true);
			}
			if ((bool)Anexasdoem && (bool)Anexasdoem.Left && (bool)Anexasdoem.Left.Token)
			{
				Anexasdoem.Left.Token.Extermina(true);
			}
			if ((bool)Anexasdoem && (bool)Anexasdoem.Right && (bool)Anexasdoem.Right.Token)
			{
				Anexasdoem.Right.Token.Extermina(true);
			}
			if ((bool)Anexasdoem && (bool)Anexasdoem.DownLeft && (bool)Anexasdoem.DownLeft.Token)
			{
				Anexasdoem.DownLeft.Token.Extermina(true);
			}
			if ((bool)Anexasdoem && (bool)Anexasdoem.Down && (bool)Anexasdoem.Down.Token)
			{
				Anexasdoem.Down.Token.Extermina(true);
			}
			if ((bool)Anexasdoem && (bool)Anexasdoem.DownRight && (bool)Anexasdoem.DownRight.Token)
			{
				Anexasdoem.DownRight.Token.Extermina(true);
			}
		}
	}

	/// <summary>
	/// Order matters. Configure must run first, because the slot registration, TrocaTipo and the
	/// later checks read the new type. The Anexasdoem setter then links the tab, and the piece is
	/// placed at the tab's position with z reduced by 10.
	/// </summary>
	public void Init(BoardTab _startat, bool FadeIn, TipoToken _tipo, Sprite LevelItemSprite = null)
	{
		Info.Configure(_tipo);
		tokenSprite.gameObject.SetActive(value: true);
		switch (_tipo)
		{
		case TipoToken.Key1:
			Board.board.Key1 = this;
			break;
		case TipoToken.Key2:
			Board.board.Key2 = this;
			break;
		case TipoToken.Key3:
			Board.board.Key3 = this;
			break;
		case TipoToken.Key4:
			Board.board.Key4 = this;
			break;
		case TipoToken.Lock1:
			Board.board.Lock1 = this;
			break;
		case TipoToken.Lock2:
			Board.board.Lock2 = this;
			break;
		case TipoToken.Lock3:
			Board.board.Lock3 = this;
			break;
		case TipoToken.Lock4:
			Board.board.Lock4 = this;
			break;
		case TipoToken.StoneLava:
			tokenSprite.gameObject.SetActive(value: false);
			StoneLava.gameObject.SetActive(value: true);
			break;
		}
		base.gameObject.transform.localScale = Vector3.one;
		Anexasdoem = _startat;
		base.transform.position = new Vector3(Anexasdoem.transform.position.x, Anexasdoem.transform.position.y, Anexasdoem.transform.position.z - 10f);
		TrocaTipo(Info.TokenSprite);
		base.gameObject.transform.parent = Board.board.transform;
		Aparecendo = true;
		// FadeIn starts at Alpha 0 and Update raises it; otherwise the piece is fully visible at
		// once, but Aparecendo is still true until Update's next fade-in step.
		Alpha = ((!FadeIn) ? 1 : 0);
		UpdateColor();
		if (_tipo == TipoToken.LevelItem)
		{
			tokenSprite.enabled = false;
			ItemSprite.sprite = LevelItemSprite;
			ConfigureLevelItemSortingOrder();
			ItemSprite.gameObject.SetActive(value: true);
			Board.board.AnimalsItemsList.Add(this);
		}
		// Increases the count that OnDespawned reduces for plain tokens and that breaking a chain
		// or ice raises.
		if (_tipo == TipoToken.Token)
		{
			Board.board.TotalTokensLivres++;
		}
		// Sorting order 6 covers the power-up types declared from Dynamite through Bomb.
		if (Info.TipoToken >= TipoToken.BoardPowerUp_Dynamite && Info.TipoToken <= TipoToken.BoardPowerUp_Bomb)
		{
			tokenSprite.sortingOrder = 6;
		}
		if (Board.board.EditorMode && Info.IsKey)
		{
			ShowAndAnimateKey();
		}
		if (tokenSprite.sprite != null)
		{
			// A plain token whose sprite is named red becomes "Token_red"; other types use only
			// the type name.
			base.name = $"{_tipo}{((_tipo == TipoToken.Token) ? ("_" + tokenSprite.sprite.name) : "")}";
		}
	}

	/// <summary>
	/// Pops a board power-up in from zero scale over 0.5 s, then turns on its loop animation, but
	/// only if the pooled object is still active by then.
	/// </summary>
	public void AnimateEffectIfPowerUp()
	{
		if (Info.IsOnboardPowerUp)
		{
			AnimandoTween = true;
			tokenSprite.transform.localScale = new Vector3(0f, 0f, 1f);
			tokenSprite.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).OnComplete(delegate
			{
				if (base.gameObject.activeSelf)
				{
					AnimandoTween = false;
					TokenSpritePowerUpAnimation.enabled = true;
				}
			});
		}
	}

	/// <summary>
	/// True when the type cannot fall or any obstacle pattern is set, Ice included, unlike
	/// PodeCair().
	/// </summary>
	public bool TemAlgumaTravaParaCair()
	{
		if (Info.PodeCair)
		{
			return PresoPattern != TabObstacle.None;
		}
		return true;
	}

	/// <summary>
	/// Live check used each frame. Ice still allows falling, while Chain and BigRock do not, and
	/// any running animation, swap, shuffle or death blocks it.
	/// </summary>
	public bool PodeCair()
	{
		if (!Aparecendo && !AnimandoTween && !Morrendo && Info.PodeCair && (PresoPattern == TabObstacle.None || PresoPattern == TabObstacle.Ice) && FazendoShuffleCom == null && !IsDying && FazendoSwapCom == null)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Reads Anexasdoem first, so the piece needs a current or previous tab. Afterwards the getter
	/// still returns the tab that was left.
	/// </summary>
	public void Desanexa()
	{
		Anexasdoem.Token = null;
		Anexasdoem = null;
	}

	/// <summary>
	/// Joins this piece's partners with their own partners, two levels deep and without duplicates.
	/// lastMoved is the piece with the lowest TempoParado among those not trapped, starting from
	/// this piece. With 4 or more pieces, no power-up and none trapped, every piece flies into
	/// lastMoved and a power-up is queued there; otherwise each piece dies normally.
	/// </summary>
	public void FazCombinacao()
	{
		if (HintArrow.instance != null)
		{
			HintArrow.instance.Hide();
		}
		List<Token> matched = new List<Token>();
		matched.Add(this);
		Token lastMoved = this;
		for (int i = 0; i < CombinandoCom.Count; i++)
		{
			Token combined = CombinandoCom[i];
			combined.Combinando = true;
			if (combined.TempoParado < lastMoved.TempoParado && combined.PresoPattern == TabObstacle.None)
			{
				lastMoved = combined;
			}
			if (!matched.Contains(combined))
			{
				matched.Add(combined);
			}
			for (int j = 0; j < combined.CombinandoCom.Count; j++)
			{
				Token nested = combined.CombinandoCom[j];
				nested.Combinando = true;
				if (nested.TempoParado < lastMoved.TempoParado && nested.PresoPattern == TabObstacle.None)
				{
					lastMoved = nested;
				}
				if (!matched.Contains(nested))
				{
					matched.Add(nested);
				}
			}
		}
		Board.board.Statistics.Matchs++;
		CombinandoCom.Clear();
		if (matched.Count >= 4 && !TemPowerUp(matched) && !TemPreso(matched))
		{
			Token tokenQueFezMatch = lastMoved;
			foreach (Token item in matched)
			{
				item.CombinandoCom.Clear();
				item.CombinandoComLinha.Clear();
				item.CombinandoComColuna.Clear();
				item.CheckGoldTileObjectiveParticleAnexadoLaterais();
				item.AnimateGeneratePowerupAndExtermina(tokenQueFezMatch);
				LevelUI.instance.LevelGoals.CheckTokenObjective(item);
			}
			// 4 pieces give a dynamite, 5 a bomb, 6 or more a TNT barrel. It is created when
			// lastMoved despawns, through OnDespawned and the tab.
			switch (matched.Count)
			{
			case 4:
				tokenQueFezMatch.SpawnAoMorrer = TipoToken.BoardPowerUp_Dynamite;
				break;
			case 5:
				tokenQueFezMatch.SpawnAoMorrer = TipoToken.BoardPowerUp_Bomb;
				break;
			default:
				tokenQueFezMatch.SpawnAoMorrer = TipoToken.BoardPowerUp_TNTBarrel;
				break;
			}
			Board.board.Statistics.Bomb++;
			MasterAudio.PlaySound("sfx_generate_powerup");
			// Score is 30 + 30 × (count - 3): 60 for 4 pieces, 90 for 5.
			ScoreEffect.Spawn(30 + 30 * (matched.Count - 3), lastMoved.Anexasdoem.transform.position, Board.board.Statistics.BonusMultiplier, NoBoard: true);
			Board.board.Statistics.AddBonusMultiplier();
			return;
		}
		// Up to 8 the multiplier selects the sound by name, for example "sfx_token_match3". Above
		// 8 the same sound plays with pitch 1 + (m - 4) × 0.025, so a multiplier of 10 gives 1.15.
		if (Board.board.Statistics.BonusMultiplier <= 8f)
		{
			MasterAudio.PlaySound("sfx_token_match" + Board.board.Statistics.BonusMultiplier);
		}
		else
		{
			MasterAudio.PlaySound("sfx_token_match8", 1f, 1f + (Board.board.Statistics.BonusMultiplier - 4f) * 0.025f);
		}
		ScoreEffect.Spawn(30 + 30 * (matched.Count - 3), lastMoved.Anexasdoem.transform.position, Board.board.Statistics.BonusMultiplier, NoBoard: true);
		Board.board.Statistics.AddBonusMultiplier();
		foreach (Token item2 in matched)
		{
			item2.KilledInMatch();
			item2.CombinandoCom.Clear();
			item2.CombinandoComLinha.Clear();
			item2.CombinandoComColuna.Clear();
		}
	}

	/// <summary>
	/// IsDying keeps the piece out of further matches. Its tab cannot refill for 0.6 s. The piece
	/// flies to the power-up spot after 0.2 s, puffs to 1.2, then shrinks to zero from 0.3 s to 0.6
	/// s and despawns. The target piece runs this too and stays in place.
	/// </summary>
	private void AnimateGeneratePowerupAndExtermina(Token tokenQueFezMatch)
	{
		IsDying = true;
		Anexasdoem.FallBlockedTickCount = 0.6f;
		transform.DOMove(tokenQueFezMatch.transform.position, 0.4f).SetDelay(0.2f).SetEase(Ease.OutSine);
		transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.3f).SetEase(Ease.InOutBounce);
		transform.DOScale(new Vector3(0f, 0f, 0f), 0.3f).SetDelay(0.3f).SetEase(Ease.InBack)
			.OnComplete(delegate
			{
				Extermina();
			});
	}

	/// <summary>
	/// Sets JaChecouLaterais before hitting the four orthogonal tab obstacles, so
	/// CheckGoldTileObjectiveParticleAnexadoLaterais does not repeat the hit in the same frame.
	/// </summary>
	private void QuebraAnexadoLaterais(bool KilledInMatch = false, int explosionID = 0)
	{
		JaChecouLaterais = true;
		if ((bool)Anexasdoem)
		{
			if ((bool)Anexasdoem.Left)
			{
				Anexasdoem.Left.CheckTabObstacle(explosionID);
			}
			if ((bool)Anexasdoem.Right)
			{
				Anexasdoem.Right.CheckTabObstacle(explosionID);
			}
			if ((bool)Anexasdoem.Up)
			{
				Anexasdoem.Up.CheckTabObstacle(explosionID);
			}
			if ((bool)Anexasdoem.Down)
			{
				Anexasdoem.Down.CheckTabObstacle(explosionID);
			}
		}
	}

	private bool TemPowerUp(List<Token> tokensAMatar)
	{
		foreach (Token item in tokensAMatar)
		{
			if (item.Info.TipoToken >= TipoToken.BoardPowerUp_Dynamite && item.Info.TipoToken <= TipoToken.BoardPowerUp_TNTBarrel)
			{
				return true;
			}
		}
		return false;
	}

	private bool TemPreso(List<Token> tokensAMatar)
	{
		foreach (Token item in tokensAMatar)
		{
			if (item.PresoPattern != TabObstacle.None)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Stores the extra z angle that FixedUpdate adds to the counter-rotation.
	/// </summary>
	public void TweenRotation(float Value)
	{
		Rotation = Value;
	}

	/// <summary>
	/// Returns the piece with the lowest TempoParado; because of &lt;=, ties go to the later one in
	/// the list. An empty list throws at the first index.
	/// </summary>
	private Token TokenAcabouMover(List<Token> tokensAMatar)
	{
		Token latest = tokensAMatar[0];
		foreach (Token item in tokensAMatar)
		{
			if (item.TempoParado <= latest.TempoParado)
			{
				latest = item;
			}
		}
		return latest;
	}

	/// <summary>
	/// A trapped piece loses its obstacle instead of dying. Otherwise IsOnObjective pieces despawn
	/// at once, and the rest fade and shrink over 0.4 s before Mata. If Mata returns early, Update
	/// still despawns them, since IsDying is set and Alpha is 0.
	/// </summary>
	private void KilledInMatch()
	{
		if (IsDying)
		{
			return;
		}
		if (CheckTokenLockedObstacle())
		{
			return;
		}
		TokenMatchScript.Spawn(Anexasdoem.transform.position);
		CheckGoldTileObjectiveParticleAnexadoLaterais(true, true);
		if (!IsOnObjective)
		{
			IsDying = true;
			FadeOutWithTween(0.4f);
			transform.DOScale(Vector3.zero, 0.4f).SetEase(Ease.InBack).OnComplete(delegate
			{
				Mata(1f, PlaySound: false);
			});
		}
		else
		{
			Extermina();
		}
	}

	/// <summary>
	/// Returns true whenever an obstacle pattern is set, so the hit is absorbed; BigRock absorbs
	/// hits with no other effect here. A chain breaks after a 0.15 s pulse. Ice needs two hits: the
	/// first changes ice_01 to ice_02, the second frees the piece, adds 150 score and credits the
	/// Ice goal.
	/// </summary>
	public bool CheckTokenLockedObstacle()
	{
		if (!Anexasdoem)
		{
			return false;
		}
		if (PresoPattern != TabObstacle.None)
		{
			if (PresoPattern == TabObstacle.Chain)
			{
				Obstacle.transform.DOScale(Vector3.one * 1.1f, 0.15f).SetEase(Ease.InOutBounce).OnComplete(delegate
				{
					PoolManager.Pools["BoardItems"].Spawn("chain_break", base.transform.position, Quaternion.identity);
					MasterAudio.PlaySound("chain_break", 1f, null, 0f);
					PresoPattern = TabObstacle.None;
					ScoreEffect.Spawn(150f, base.transform.position, 1f, NoBoard: true);
					Board.board.TotalTokensLivres++;
					PoolManager.Pools["BoardItems"].Despawn(PoolManager.Pools["BoardItems"].Spawn("WaterBubbleExplode", base.transform.position, Quaternion.identity), 5f);
					LevelUI.instance.LevelGoals.CollectGoal(BoardGoalType.Chain);
				});
			}
			if (PresoPattern == TabObstacle.Ice)
			{
				PoolManager.Pools["BoardItems"].Spawn("ice_break", base.transform.position, Quaternion.identity);
				MasterAudio.PlaySound("sfx_ice_break");
				if (Obstacle.sprite.name == "ice_01")
				{
					Obstacle.sprite = Main.main.LevelSpriteAtlas.GetSprite("ice_02");
					return true;
				}
				PresoPattern = TabObstacle.None;
				ScoreEffect.Spawn(150f, base.transform.position, 1f, NoBoard: true);
				Board.board.TotalTokensLivres++;
				PoolManager.Pools["BoardItems"].Despawn(PoolManager.Pools["BoardItems"].Spawn("WaterBubbleExplode", base.transform.position, Quaternion.identity), 5f);
				LevelUI.instance.LevelGoals.CollectGoal(BoardGoalType.Ice);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Absorbs the hit if either the piece's own obstacle or its tab's obstacle takes it.
	/// </summary>
	public bool CheckTokenAndTabObstacle(int explosionID = 0)
	{
		if (CheckTokenLockedObstacle())
		{
			return true;
		}
		if ((bool)Anexasdoem && Anexasdoem.CheckTabObstacle(explosionID))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Neighbour obstacles are hit only when the piece actually started dying.
	/// </summary>
	internal bool MataFromPowerUp(int explosionID, bool checkLaterais)
	{
		bool killed = Mata(1f, PlaySound: true, IgnoreIfMoving: true, explosionID);
		if (killed && checkLaterais)
		{
			CheckGoldTileObjectiveParticleAnexadoLaterais(quebraLaterais: true, KilledInMatch: false, explosionID);
		}
		return killed;
	}

	/// <summary>
	/// Returns true only when the piece starts its Morrendo fade. Obstacles, fading in, moving
	/// under a tween or being a power-up, which explodes instead, all return false. The 30-point
	/// popup for plain tokens comes before the fading-in and moving checks, so it can show even
	/// when the kill is then refused.
	/// </summary>
	public bool Mata(float _fadeOutMultiplier = 1f, bool PlaySound = true, bool IgnoreIfMoving = true, int explosionID = 0)
	{
		FadeOutMultiplier = _fadeOutMultiplier;
		if (CheckTokenAndTabObstacle(explosionID))
		{
			return false;
		}
		if (PlaySound && !Morrendo && Info.TipoToken == TipoToken.Token)
		{
			ScoreEffect.Spawn(30f, base.transform.position, 1f, NoBoard: true);
		}
		if (Aparecendo || (EmMovimento > 0 && AnimandoTween && IgnoreIfMoving))
		{
			return false;
		}
		if (ExplodePowerUp())
		{
			return false;
		}
		if (Info.TipoToken == TipoToken.StoneLava)
		{
			MasterAudio.PlaySound("sfx_lavastone_break");
			Transform lavaParticle = PoolManager.Pools["BoardItems"].Spawn("lavaparticle", base.transform.position, Quaternion.identity);
			PoolManager.Pools["BoardItems"].Despawn(lavaParticle, 5f);
			ScoreEffect.Spawn(300f, base.transform.position, 1f, NoBoard: true);
		}
		LevelUI.instance.LevelGoals.CheckTokenObjective(this);
		Morrendo = true;
		return true;
	}

	/// <summary>
	/// Does nothing when the board has no AvailableTokens. An empty name draws a random sprite.
	/// Bigrock pieces draw with the Rock renderer at z -6 under a BigRock pattern and -5 otherwise,
	/// and keys keep tokenSprite off because the Key renderer draws them.
	/// </summary>
	public void TrocaTipo(string _tokenname = "")
	{
		if (Board.board.Info.AvailableTokens.Count > 0)
		{
			tokenname = ((_tokenname == "") ? Board.board.Info.AvailableTokens[Random.Range(0, Board.board.Info.AvailableTokens.Count)] : _tokenname);
			Info.TokenSprite = tokenname;
			if (Info.TipoToken >= TipoToken.Bigrock_01 && Info.TipoToken <= TipoToken.Bigrock_08)
			{
				Rock.gameObject.SetActive(value: true);
				Rock.GetComponent<SpriteRenderer>().sprite = Main.main.LevelSpriteAtlas.GetSprite(tokenname);
				tokenSprite.enabled = false;
				Rock.transform.localPosition = ((PresoPattern == TabObstacle.BigRock) ? new Vector3(0f, 0f, -6f) : new Vector3(0f, 0f, -5f));
			}
			else
			{
				Rock.gameObject.SetActive(value: false);
				tokenSprite.sprite = Main.main.LevelSpriteAtlas.GetSprite(tokenname);
				tokenSprite.enabled = Info.TipoToken < TipoToken.Key1 || Info.TipoToken > TipoToken.Key4;
			}
			// TokenID is the sprite's position in AvailableTokens, for example 2 for the third
			// name; it is -1 for any non-plain type, so those never pass the TokenID comparisons
			// used for matching.
			TokenID = ((Info.TipoToken == TipoToken.Token) ? Board.board.Info.AvailableTokens.IndexOf(tokenname) : (-1));
		}
	}

	/// <summary>
	/// Links the tab and snaps the position at once, with the tab's own z unlike Init's offset, so
	/// Update has nothing to slide.
	/// </summary>
	public void MovePara(int coluna, int linha)
	{
		Anexasdoem = Board.board.Tabs[coluna, linha];
		Board.board.Tabs[coluna, linha].Token = this;
		base.transform.position = new Vector3(Anexasdoem.transform.position.x, Anexasdoem.transform.position.y, Anexasdoem.transform.position.z);
	}

	/// <summary>
	/// Links the tab without moving the piece; Update then animates the fall, and Caindo gives the
	/// landing bounce.
	/// </summary>
	public void Derruba(int Col, int Row)
	{
		Anexasdoem = Board.board.Tabs[Col, Row];
		Board.board.Tabs[Col, Row].Token = this;
		NeedCheckPrecisaQuicar = 0;
		Board.board.CheckNoMoreMoves = 0f;
		Caindo = true;
	}

	/// <summary>
	/// Coroutine, started per pair and run only when both pieces have tabs and differ. Delay uses
	/// integer division: 1 s for columns 0 to 24, 2 s for 25 to 49. The pieces slide 1430 units
	/// right over 1 to 3 s, wait 4 s, then move onto each other's tab over 3 to 4 s after Delay,
	/// and EndShuffle swaps the links after 4 + Delay more seconds.
	/// </summary>
	public IEnumerator FazShuffleCom(Token token2)
	{
		if (!(Anexasdoem == null) && !(token2.Anexasdoem == null) && !(token2 == this))
		{
			// Raised sorting keeps both pieces and their obstacles above the rest while they cross
			// the board.
			tokenSprite.sortingOrder = 1000;
			token2.tokenSprite.sortingOrder = 1000;
			Obstacle.sortingOrder = 1001;
			token2.Obstacle.sortingOrder = 1001;
			FazendoShuffleCom = token2;
			token2.FazendoShuffleCom = this;
			float Delay = 1 + Anexasdoem.Coluna / 25;
			yield return new WaitForSeconds(Delay);
			transform.DOLocalMove(new Vector3(1430f, 0f, 0f), Random.Range(1f, 3f)).SetRelative().SetEase(Ease.InSine);
			if (token2 != this)
			{
				token2.transform.DOLocalMove(new Vector3(1430f, 0f, 0f), Random.Range(1f, 3f)).SetRelative().SetEase(Ease.InSine);
			}
			yield return new WaitForSeconds(4f);
			float moveDuration = Random.Range(3f, 4f);
			if (token2 != this)
			{
				transform.position = new Vector3(transform.position.x, token2.transform.position.y, transform.position.z);
				token2.transform.position = new Vector3(token2.transform.position.x, transform.position.y, token2.transform.position.z);
				transform.DOMove(token2.Anexasdoem.transform.position, moveDuration).SetEase(Ease.OutSine).SetDelay(Delay);
				token2.transform.DOMove(Anexasdoem.transform.position, moveDuration).SetEase(Ease.OutSine).SetDelay(Delay);
			}
			else
			{
				transform.DOLocalMove(new Vector3(-1430f, 0f, 0f), Random.Range(1f, 3f)).SetRelative().SetEase(Ease.OutSine);
			}
			yield return new WaitForSeconds(4f + Delay);
			EndShuffle();
		}
	}

	/// <summary>
	/// Swaps the tab links, then restores the normal sorting orders of 5 for sprites and 10 for
	/// obstacles and clears both partner links.
	/// </summary>
	private void EndShuffle()
	{
		TrocaPosicaoCom(FazendoShuffleCom);
		tokenSprite.sortingOrder = 5;
		FazendoShuffleCom.tokenSprite.sortingOrder = 5;
		Obstacle.sortingOrder = 10;
		FazendoShuffleCom.Obstacle.sortingOrder = 10;
		FazendoShuffleCom.FazendoShuffleCom = null;
		FazendoShuffleCom = null;
	}

	/// <summary>
	/// Both pieces are detached before either is re-linked; a piece whose new tab was filled in the
	/// meantime is despawned instead. The partner's check reads the field, because the getter would
	/// return its previous tab.
	/// </summary>
	public void TrocaPosicaoCom(Token _token)
	{
		BoardTab ownTab = Anexasdoem;
		BoardTab otherTab = _token.Anexasdoem;
		Desanexa();
		FazendoShuffleCom.Desanexa();
		if (otherTab.Token == null)
		{
			Anexasdoem = otherTab;
		}
		else
		{
			Extermina();
		}
		if (_token._anexasdoem == null)
		{
			_token.Anexasdoem = ownTab;
		}
		else
		{
			_token.Extermina();
		}
	}

	/// <summary>
	/// True when every given piece exists, is a plain token and has this piece's TokenID; an empty
	/// argument list gives true.
	/// </summary>
	public bool CombinaCom(params Token[] boardTokens)
	{
		foreach (Token token in boardTokens)
		{
			if (!token || token.Info.TipoToken != TipoToken.Token || token.TokenID != TokenID)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Shakes around z by up to 15 degrees. Speed 2 gives 0.5 s per loop and (int)(3 × 2) = 6 yoyo
	/// loops.
	/// </summary>
	public void Treme(float _speed = 1f)
	{
		transform.DOShakeRotation(1f / _speed, new Vector3(0f, 0f, 15f), 10, 90f, fadeOut: true).SetLoops((int)(3f * _speed), LoopType.Yoyo);
	}

	/// <summary>
	/// Exact float comparison works because Update snaps the position onto the tab's coordinates on
	/// arrival.
	/// </summary>
	public bool NaPosicaoAnexado()
	{
		if (_transform.position.x != Anexasdoem.CachedTransform.position.x)
		{
			return false;
		}
		if (_transform.position.y != Anexasdoem.CachedTransform.position.y)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Scans outward in four directions from the piece's tab and stops each scan at the first tab
	/// that is empty, holds a piece that cannot combine, or has another TokenID. The scans cover
	/// columns 1 to TotalColunas-2 and rows 1 to TotalLinhas-2. At column 4 with matching pieces at
	/// 2, 3 and 5, the horizontal list holds three and is kept, while a single vertical partner is
	/// dropped.
	/// </summary>
	public void CheckCombinandoCom()
	{
		CombinandoCom.Clear();
		CombinandoComColuna.Clear();
		CombinandoComLinha.Clear();
		if (!Anexasdoem)
		{
			return;
		}
		for (int col = Anexasdoem.Coluna - 1; col > 0; col--)
		{
			BoardTab tab = Board.board.Tabs[col, Anexasdoem.Linha];
			if (!tab.TemAlgo() || !tab.Token.PodeCombinar() || tab.Token.TokenID != TokenID)
			{
				break;
			}
			CombinandoComColuna.Add(tab.Token);
			if (tab.Token.Aparecendo)
			{
				tab.Token.Aparecendo = false;
			}
		}
		for (int col = Anexasdoem.Coluna + 1; col < Board.board.Info.TotalColunas - 1; col++)
		{
			BoardTab tab = Board.board.Tabs[col, Anexasdoem.Linha];
			if (!tab.TemAlgo() || !tab.Token.PodeCombinar() || tab.Token.TokenID != TokenID)
			{
				break;
			}
			CombinandoComColuna.Add(tab.Token);
			if (tab.Token.Aparecendo)
			{
				tab.Token.Aparecendo = false;
			}
		}
		if (CombinandoComColuna.Count < 2)
		{
			CombinandoComColuna.Clear();
		}
		for (int row = Anexasdoem.Linha - 1; row > 0; row--)
		{
			BoardTab tab = Board.board.Tabs[Anexasdoem.Coluna, row];
			if (!tab.TemAlgo() || !tab.Token.PodeCombinar() || tab.Token.TokenID != TokenID)
			{
				break;
			}
			CombinandoComLinha.Add(tab.Token);
			if (tab.Token.Aparecendo)
			{
				tab.Token.Aparecendo = false;
			}
		}
		for (int row = Anexasdoem.Linha + 1; row < Board.board.Info.TotalLinhas - 1; row++)
		{
			BoardTab tab = Board.board.Tabs[Anexasdoem.Coluna, row];
			if (!tab.TemAlgo() || !tab.Token.PodeCombinar() || tab.Token.TokenID != TokenID)
			{
				break;
			}
			CombinandoComLinha.Add(tab.Token);
			if (tab.Token.Aparecendo)
			{
				tab.Token.Aparecendo = false;
			}
		}
		if (CombinandoComLinha.Count < 2)
		{
			CombinandoComLinha.Clear();
		}
		CombinandoCom.AddRange(CombinandoComColuna);
		CombinandoCom.AddRange(CombinandoComLinha);
	}

	/// <summary>
	/// Despawns only if the pool for the current mode still holds the object, so a second call does
	/// nothing. The tab is detached just before despawning, so OnDespawned finds the tab link
	/// already null and the getter still returns the last tab for the queued power-up.
	/// </summary>
	public void Extermina(bool NeedCheckGoldTileObjectiveParticleAnexadoLaterais = false, bool geraScore = false)
	{
		if (geraScore)
		{
			ScoreEffect.Spawn(30f, base.transform.position, 1f, NoBoard: true);
		}
		if (NeedCheckGoldTileObjectiveParticleAnexadoLaterais)
		{
			CheckGoldTileObjectiveParticleAnexadoLaterais();
		}
		if (Board.board.EditorMode && PresoPattern == TabObstacle.BigRock)
		{
			RemoveBigRock();
		}
		string poolName = ((!Board.board.EditorMode) ? "BoardItems" : "BoardItemsEditor");
		if (PoolManager.Pools[poolName].IsSpawned(base.transform))
		{
			Anexasdoem = null;
			PoolManager.Pools[poolName].Despawn(base.transform);
		}
	}

	/// <summary>
	/// False while the piece is dying or has any tween; otherwise true if the board reports an imp
	/// condition on any of the eight surrounding cells.
	/// </summary>
	public bool CheckGrowImp()
	{
		if (Morrendo)
		{
			return false;
		}
		if (DOTween.IsTweening(base.transform))
		{
			return false;
		}
		if (Board.board.BoardTokenInColunaLinhaGrowImp(Anexasdoem.Coluna, Anexasdoem.Linha - 1) || Board.board.BoardTokenInColunaLinhaGrowImp(Anexasdoem.Coluna, Anexasdoem.Linha + 1) || Board.board.BoardTokenInColunaLinhaGrowImp(Anexasdoem.Coluna - 1, Anexasdoem.Linha) || Board.board.BoardTokenInColunaLinhaGrowImp(Anexasdoem.Coluna + 1, Anexasdoem.Linha) || Board.board.BoardTokenInColunaLinhaGrowImp(Anexasdoem.Coluna - 1, Anexasdoem.Linha - 1) || Board.board.BoardTokenInColunaLinhaGrowImp(Anexasdoem.Coluna - 1, Anexasdoem.Linha + 1) || Board.board.BoardTokenInColunaLinhaGrowImp(Anexasdoem.Coluna + 1, Anexasdoem.Linha - 1) || Board.board.BoardTokenInColunaLinhaGrowImp(Anexasdoem.Coluna + 1, Anexasdoem.Linha + 1))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only a plain, fully focusable token on a visible, unlocked tab is replaced: it sets
	/// SpawnAoMorrer to Imp and despawns.
	/// </summary>
	public bool GrowImp()
	{
		if (Anexasdoem.IsInvisibleOrLocked())
		{
			return false;
		}
		if (Info.TipoToken == TipoToken.Token && PodeFocar())
		{
			SpawnAoMorrer = TipoToken.Imp;
			Extermina();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Metal takes three hits, from metal_01 to metal_02 to metal_03, each after a 0.15 s pop. A
	/// hit on metal_03 sets IsDying at once, so later hits are ignored, adds 250 score, shrinks the
	/// sprite over 0.5 s, then shows the gold piece and despawns.
	/// </summary>
	public void KillMetal()
	{
		if (IsDying)
		{
			return;
		}
		if (tokenSprite.sprite.name == "metal_03")
		{
			IsDying = true;
		}
		tokenSprite.transform.DOScale(Vector3.one * 1.2f, 0.15f).SetEase(Ease.OutBack).OnComplete(delegate
		{
			MasterAudio.PlaySound("sfx_metal_break");
			tokenSprite.transform.DOScale(Vector3.one, 0.15f).SetEase(Ease.OutBack);
			switch (tokenSprite.sprite.name)
			{
			case "metal_01":
				tokenSprite.sprite = Main.main.LevelSpriteAtlas.GetSprite("metal_02");
				break;
			case "metal_02":
				tokenSprite.sprite = Main.main.LevelSpriteAtlas.GetSprite("metal_03");
				break;
			default:
				ScoreEffect.Spawn(250f, base.transform.position, 1f, NoBoard: true);
				MasterAudio.PlaySound("sfx_metal_break");
				tokenSprite.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).OnComplete(SpawnGoldTokenAndExtermina);
				break;
			}
			PoolManager.Pools["BoardItems"].Despawn(PoolManager.Pools["BoardItems"].Spawn("WaterBubbleExplode", base.transform.position, Quaternion.identity), 5f);
		});
	}

	/// <summary>
	/// Breaks in a single hit: 100 score and break effects at _pos, then immediate despawn.
	/// </summary>
	public void KillBox(Vector3 _pos)
	{
		ScoreEffect.Spawn(100f, base.transform.position, 1f, NoBoard: true);
		IsDying = true;
		tokenSprite.sortingOrder = 200;
		PoolManager.Pools["BoardItems"].Despawn(PoolManager.Pools["BoardItems"].Spawn("WaterBubbleExplode", base.transform.position, Quaternion.identity), 5f);
		MasterAudio.PlaySound("sfx_box_break");
		PoolManager.Pools["BoardItems"].Spawn("box_break", _pos, Quaternion.identity);
		Extermina();
	}

	/// <summary>
	/// Earth takes two hits. The first, on earth_01 or earth_gold_nugget_1, changes the sprite to
	/// the second stage of its type. The second adds 100 score, shows a found gold nugget for
	/// EarthGoldNugget, and sets the hidden power-up, such as Bomb for EarthBomb, which OnDespawned
	/// queues on the tab.
	/// </summary>
	public void KillEarth()
	{
		if (tokenSprite.sprite.name == "earth_01" || tokenSprite.sprite.name == "earth_gold_nugget_1")
		{
			MasterAudio.PlaySound("sfx_earth_break");
			switch (Info.TipoToken)
			{
			case TipoToken.EarthGoldNugget:
				tokenSprite.sprite = Main.main.LevelSpriteAtlas.GetSprite("earth_gold_nugget_2");
				break;
			case TipoToken.EarthBomb:
				tokenSprite.sprite = Main.main.LevelSpriteAtlas.GetSprite("earth_bomb");
				break;
			case TipoToken.EarthTNTBarrel:
				tokenSprite.sprite = Main.main.LevelSpriteAtlas.GetSprite("earth_tnt_barrel");
				break;
			case TipoToken.EarthDynamite:
				tokenSprite.sprite = Main.main.LevelSpriteAtlas.GetSprite("earth_dynamite");
				break;
			default:
				tokenSprite.sprite = Main.main.LevelSpriteAtlas.GetSprite("earth_02");
				break;
			}
			PoolManager.Pools["BoardItems"].Spawn("earth_particle", base.transform.position, Quaternion.Euler(-90f, 0f, 0f));
			return;
		}
		ScoreEffect.Spawn(100f, base.transform.position, 1f, NoBoard: true);
		tokenSprite.sortingOrder = 200;
		if (Info.TipoToken == TipoToken.EarthGoldNugget)
		{
			GoldNuggetFound.Spawn(Anexasdoem, 50, 0.5f);
		}
		switch (Info.TipoToken)
		{
		case TipoToken.EarthBomb:
			SpawnAoMorrer = TipoToken.BoardPowerUp_Bomb;
			break;
		case TipoToken.EarthTNTBarrel:
			SpawnAoMorrer = TipoToken.BoardPowerUp_TNTBarrel;
			break;
		case TipoToken.EarthDynamite:
			SpawnAoMorrer = TipoToken.BoardPowerUp_Dynamite;
			break;
		}
		PoolManager.Pools["BoardItems"].Spawn("earth_particle", base.transform.position, Quaternion.Euler(-90f, 0f, 0f));
		MasterAudio.PlaySound("sfx_earth_break");
		Extermina();
	}

	public void SpawnGoldTokenAndExtermina()
	{
		PoolManager.Pools["BoardItems"].Spawn("GoldTokenFound", base.transform.position, Quaternion.identity).GetComponent<GoldTokenFound>().Animate(true);
		Extermina();
	}

	/// <summary>
	/// Points only the previous-tab link at the given tab, so the getter returns it only while no
	/// current tab is set. That tab stays blocked from refilling for 1 + Delay s while the sprite
	/// fades over 0.3 s; then the piece despawns and hits its neighbours.
	/// </summary>
	public void ScaleUpAndDownAndThenDie(float Delay, BoardTab AnexadoEm)
	{
		_lastanexasdoem = AnexadoEm;
		_lastanexasdoem.FallBlockedTickCount = 1f + Delay;
		tokenSprite.DOFade(0f, 0.3f).OnComplete(delegate
		{
			Extermina(true);
		});
	}

	/// <summary>
	/// Counts the match this piece would make if placed on _boardTab, using the same scans as
	/// CheckCombinandoCom with CheckTokenHint as the test. The piece itself is not counted: two
	/// partners to the side and one above give 2 + 0 = 2, and 0 means no match.
	/// </summary>
	public int CheckCombinandoComSeEstiverNessaPosicao(BoardTab _boardTab)
	{
		CombinandoComHintColuna.Clear();
		CombinandoComHintLinha.Clear();
		if (!_boardTab)
		{
			return 0;
		}
		for (int col = _boardTab.Coluna - 1; col > 0; col--)
		{
			BoardTab tab = Board.board.Tabs[col, _boardTab.Linha];
			if (!tab.CheckTokenHint(this))
			{
				break;
			}
			CombinandoComHintColuna.Add(tab.Token);
		}
		for (int col = _boardTab.Coluna + 1; col < Board.board.Info.TotalColunas - 1; col++)
		{
			BoardTab tab = Board.board.Tabs[col, _boardTab.Linha];
			if (!tab.CheckTokenHint(this))
			{
				break;
			}
			CombinandoComHintColuna.Add(tab.Token);
		}
		if (CombinandoComHintColuna.Count < 2)
		{
			CombinandoComHintColuna.Clear();
		}
		for (int row = _boardTab.Linha - 1; row > 0; row--)
		{
			BoardTab tab = Board.board.Tabs[_boardTab.Coluna, row];
			if (!tab.CheckTokenHint(this))
			{
				break;
			}
			CombinandoComHintLinha.Add(tab.Token);
		}
		for (int row = _boardTab.Linha + 1; row < Board.board.Info.TotalLinhas - 1; row++)
		{
			BoardTab tab = Board.board.Tabs[_boardTab.Coluna, row];
			if (!tab.CheckTokenHint(this))
			{
				break;
			}
			CombinandoComHintLinha.Add(tab.Token);
		}
		if (CombinandoComHintLinha.Count < 2)
		{
			CombinandoComHintLinha.Clear();
		}
		return CombinandoComHintLinha.Count + CombinandoComHintColuna.Count;
	}

	/// <summary>
	/// Picks the editor pool in editor mode; the pool's OnSpawned reset runs before Init here.
	/// </summary>
	public static void Spawn(BoardTab boardTab, bool fadeIn, TipoToken tipoToken, Sprite levelItemSprite)
	{
		PoolManager.Pools[Board.board.EditorMode ? "BoardItemsEditor" : "BoardItems"].Spawn("Token").gameObject.GetComponent<Token>()
			.Init(boardTab, fadeIn, tipoToken, levelItemSprite);
	}

	public bool HammerWillAffectIt => Info.TipoToken.IsObstacle();

	/// <summary>
	/// True for anything that is neither an obstacle type nor a key or lock.
	/// </summary>
	public bool WandWillAffect
	{
		get
		{
			if (!Info.TipoToken.IsObstacle())
			{
				return !Info.TipoToken.IsKeyOrLock();
			}
			return false;
		}
	}

	public bool IsLock
	{
		get
		{
			if (Info.TipoToken >= TipoToken.Lock1)
			{
				return Info.TipoToken <= TipoToken.Lock4;
			}
			return false;
		}
	}

	/// <summary>
	/// True for obstacle types and for any piece with an obstacle pattern, Ice included.
	/// </summary>
	public bool IsObstacleOrPreso
	{
		get
		{
			if (!Info.TipoToken.IsObstacle())
			{
				return PresoPattern != TabObstacle.None;
			}
			return true;
		}
	}

	/// <summary>
	/// Set to true by Mata; while it holds, Update fades Alpha and despawns the piece at 0.
	/// </summary>
	public bool Morrendo
	{
		get
		{
			return morrendo;
		}
		set
		{
			morrendo = value;
		}
	}
}
