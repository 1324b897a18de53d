using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One component per object. It holds a single set of saved defaults and tweens for this
/// RectTransform and its alpha.
/// </summary>
[RequireComponent(typeof(RectTransform))]
[DisallowMultipleComponent]
public class UITransitionAnimation : MonoBehaviour
{
	#region Vars


	//Setting variables
	public bool IntroToggle = true;
	public bool OutroToggle = true;
	public int ExecuteIntroWhen = 0; //0 pela SceneTransitionList no SceneStart, 1 não aplica a intro, 2 quando o objeto ficar ativo
	public int ExecuteOutroWhen = 0; //0 pela SceneTransitionList no SceneEnd, 1 não aplica a outro, 2 quando o objeto ficar ativo

	public int IntroAnimation; //0In,1None,2Left,3Right,4Top,5Down,6CustomPos,7Scale,8Fade
	public int OutroAnimation; //0Out,1None,2Left,3Right,4Top,5Down,6CustomPos,7Scale,8Fade

	[Space(10)]
	public float IntroDelay = 0;
	public float IntroDuration = 0.5f;
	public float OutroDelay = 0;
	public float OutroDuration = 0.5f;

	[Space(5)]
	public bool BounceIntro = false;
	public bool BounceOutro = false;
	public Vector2 CustomIntroPos;
	public Vector2 CustomOutroPos;

	[Space(15)]
	public bool ExtraFadeOnIntro = true;
	public bool ExtraFadeOnOutro = true;

	[Space(5)]
	public float IntroExtraFadeDelay = 0.1f;
	public float OutroExtraFadeDelay = 0.5f;
	public float IntroExtraFadeDuration = 0.45f;
	public float OutroExtraFadeDuration = 0.5f;

	[Space(5)]
	public bool PlayDelayOnFirstLoad = true;

	[Space(10)]
	public bool RelativeToContainerIntro = false;
	public bool RelativeToContainerOutro = false;

	[Space(10)]
	public bool OtherSettingsToggle;

	//Internal variables
	private bool DefaultValuesSaved = false;
	private bool FirstTimeLoaded = true;

	private bool UseDelay = true;

	/// <summary>
	/// Set only after a successful load. While the prefab or its component is missing,
	/// Resources.Load is retried on every play.
	/// </summary>
	private static bool SettingsLoaded = false;				//para carregar os valores dos settings
	public static string SettingsPrefabName = "UITransitionAnimationsSettings"; // nome do prefab dos settings
	/// <summary>
	/// These time scales are static and shared by every instance. They multiply all durations and
	/// delays, so 2 makes every transition twice as long.
	/// </summary>
	public static float IntroTimeScale = 1f;
	public static float OutroTimeScale = 1f;

	//CACHE
	private RectTransform RectTransform;    //Rect transform do objeto que terá as animações

	//TWEEN
	//tween principal para as animacoes
	public Tween TransitionTween;

	//tween de apoio para animacoes que envolvem o fade
	public Tween FadeTween;

	private bool UseUpdate = true;

	//guarda os valores padrao do objeto para usar caso ele seja disparado varias vezes, desse modo nao vai dar problema se todos os campos forem zerados
	private Vector2 DefaultAnchorsPos;   //posicao padrao do objeto
	private Vector3 DefaultScale;        //scala padrao do objeto
	private float DefaultAlpha;          //alpha padrao do objeto

	#endregion

	#region Functions

	private void Start()
	{
	}

	/// <summary>
	/// Called from outside this class. It acts only when ExecuteIntroWhen is 0.
	/// </summary>
	public void OnSceneStart()
	{
		if(ExecuteIntroWhen == 0)
		{
			PlayIntroAnimation();
		}
	}

	/// <summary>
	/// Called from outside this class. It acts only when ExecuteOutroWhen is 0.
	/// </summary>
	public void OnSceneEnd()
	{
		if(ExecuteOutroWhen == 0)
		{
			PlayOutroAnimation();
		}
	}

	/// <summary>
	/// With mode 2 the intro replays on every activation, resetting any tween that is still
	/// running.
	/// </summary>
	public void OnEnable()
	{
		if(ExecuteIntroWhen == 2)
		{
			PlayIntroAnimation();
		}
	}

	private void LoadSettingsFromPrefab()
	{
		//se foi indicado para carregar e so uma vez
		if(SettingsLoaded) //caso ja tenha carregado
			return;

		// The prefab must sit in a Resources folder under SettingsPrefabName.
		GameObject settingsPrefab = Resources.Load<GameObject>(SettingsPrefabName);

		//nao tem setting
		if(settingsPrefab == null)
			return;

		UITransitionAnimationSettings settings = settingsPrefab.GetComponent<UITransitionAnimationSettings>();
		//nao tem setting
		if(settings == null)
			return;

		IntroTimeScale = settings.IntroTimeScale;
		OutroTimeScale = settings.OutroTimeScale;
		SettingsLoaded = true;
	}

	/// <summary>
	/// Play the intro animation. If the param is false, it ignores the delay.
	/// </summary>
	public void PlayIntroAnimation(bool useDelay = true)
	{
		// A disabled component ignores play requests, and the caller gets no callback.
		if(!this.enabled) //caso o script esteja desativado
			return;

		LoadSettingsFromPrefab();

		//caso nao tenha habilitado o play delay na primeira vez, e for a primeira vez, remove o delay
		UseDelay = (PlayDelayOnFirstLoad || !FirstTimeLoaded) && useDelay;
		// This is cleared before the None check below, so an intro of 1 still uses up the
		// first-load state.
		FirstTimeLoaded = false;

		//garante que as referencias estao linkadas
		LoadReferences();

		//garante que os valores padrões estejam salvos para usar
		if(DefaultValuesSaved == false)
		{
			//resgata os valores padrao para usar caso a tweem seja executada mais de uma vez
			SaveDefaultValues();
		}

		//se a animação for none, não faz nada
		if(IntroAnimation == 1)
			return;

		//aplica os resets
		Reset();

		//inicia de acordo com o tipo de animação In
		if(IntroAnimation == 0)
			SetActiveAnimationIntro();
		if(IntroAnimation == 2)
			ComeFromLeft();
		if(IntroAnimation == 3)
			ComeFromRight();
		if(IntroAnimation == 4)
			ComeFromTop();
		if(IntroAnimation == 5)
			ComeFromDown();
		if(IntroAnimation == 6)
			PlayCustomIntroPos();
		if(IntroAnimation == 7)
			IntroScale();
		if(IntroAnimation == 8)
			IntroFade();

		//se for pra fazer o extra fade
		if(ExtraFadeOnIntro)       
		{
			//se a intro for em fade, desativa o extra fade, mesmo que tenha ativado, pois em caso de fadein+fade o resultado seria o mesmo de apenas um fade
			//ou so nao faz em caso do objeto ser setActive
			if(IntroAnimation != 8 && IntroAnimation != 0 && IntroAnimation != 1)
				PlayIntroExtraFade(); 
		}
	}

	/// <summary>
	/// Play the outro animation. onComplete is called at the end (delayed by the OutroDelay var of the componet).
	/// </summary>
	public void PlayOutroAnimation(System.Action onComplete = null)
	{
		if(!this.enabled) //caso o script esteja desativado
			return;

		LoadSettingsFromPrefab();

		//garante que as referencias estao linkadas
		LoadReferences();

		// An outro may come before any intro, so the defaults it moves from are saved here too.
		if(DefaultValuesSaved == false)
		{
			SaveDefaultValues();
		}

		//mata todas as animacoes que estejam em execucao
		CancelRunningTweens();

		//inicia de acordo com o tipo de animação Out
		if(OutroAnimation == 0)
			SetActiveAnimationOutro(onComplete);
		else if(OutroAnimation == 1)
		{
			// A None outro reports completion at once and synchronously, with no delay and no
			// extra fade.
			if(onComplete != null) onComplete();
			return;

		}
		else if(OutroAnimation == 2)
			GoLeft(onComplete);
		else if(OutroAnimation == 3)
			GoRight(onComplete);
		else if(OutroAnimation == 4)
			GoTop(onComplete);
		else if(OutroAnimation == 5)
			GoDown(onComplete);
		else if(OutroAnimation == 6)
			PlayCustomOutroPos(onComplete);
		else if(OutroAnimation == 7)
			OutroScale(onComplete);
		else if(OutroAnimation == 8)
			OutroFade(onComplete);


		//se for pra fazer a fadeout
		if(ExtraFadeOnOutro)
		{
			//se a intro for em fade, desativar o extra fade, mesmo que tenha ativado, pois em caso de fadein+fa  de o resultado seria o mesmo de apenas um fade
			if((OutroAnimation != 8 && OutroAnimation != 0 && OutroAnimation != 1))
				PlayOutroExtraFade();
		}
	}

	//setup inicial do objeto (mesmo do start)
	public void Reset()
	{
		// Reset is also the editor callback run when the component is added or reset in the
		// inspector. This guard keeps tween and layout code out of edit mode.
		if(!Application.isPlaying) //caso o jogo nao esteja rodando
			return;

		//garante que as referencias estao linkadas
		LoadReferences();

		//mata todas as animacoes que estejam em execucao
		CancelRunningTweens();

		//retorna ao valor que estava antes da animação
		LoadDefaultValues();
	}
	#endregion
	#region HelperFunctions
	///Obtem todas as referências necessárias
	private void LoadReferences()
	{
		// Re-fetched on each play, so the cached field is always set before use.
		RectTransform = GetComponent<RectTransform>();
	}

	///Salva os valores originais do objeto, caso tenha sido dado um play repetidas vezes antes da tween anterior acabar, o resultado final seria estragado
	///por isso todas as animações devem usar esses valores e não os valores do próprio Rect no momento que a tweem começa a ser executado
	///obs: Essa função somente deve ser chamada por essa classe mesmo, caso contrário os finais das animacoes sempre seriam a posicao final dele
	private void SaveDefaultValues()
	{
		DefaultAnchorsPos = RectTransform.GetAnchorsPosition();
		DefaultScale = RectTransform.localScale;
		DefaultAlpha = GetAlpha();

		DefaultValuesSaved = true;
	}
	///Volta aos valores originais do objeto ao termino das animacoes, caso a animacao tenha sido nula, ela nao volta os valores, somente reativa o objeto
	private void LoadDefaultValues()
	{
		// Only properties that some configured intro or outro mode changes are restored. && binds
		// tighter than ||, so this reads as (intro 2 to 6) or (outro 2 to 6).
		if(IntroAnimation >1 && IntroAnimation <7 || OutroAnimation >1 && OutroAnimation <7)
		{
			RectTransform.SetAnchorsPosition(DefaultAnchorsPos);
		}

		if(IntroAnimation == 7 || OutroAnimation == 7)
		{
			RectTransform.localScale = DefaultScale;
		}

		// Alpha is restored whenever any fade, extra fade or mode 0 may have altered it on either
		// side.
		if(ExtraFadeOnIntro || IntroAnimation == 0 || IntroAnimation == 8 || ExtraFadeOnOutro || OutroAnimation == 0 || OutroAnimation == 8)
		{
			SetAlpha(DefaultAlpha);
		}
	}
	///retorna a curva ease de acordo com o bouce on intro
	private Ease GetIntroEase()	
	{
		// OutBack overshoots past the target and settles back. InBack pulls back before it leaves.
		if(BounceIntro == true)
			return Ease.OutBack;

		return Ease.OutCubic;
	}
	///retorna a curva ease de acordo com o bouce on outro
	private Ease GetOutroEase()	
    {
		if(BounceOutro == true)
			return Ease.InBack;

		return Ease.InCubic;
    }
	///Mata todas as tweens que estiverem rodando no objeto
	private void CancelRunningTweens()
	{
		// Only playing tweens are killed. Finished or null ones are ignored.
		if(TweenIsPlaying(TransitionTween))
			TransitionTween.Kill(false);

		if(TweenIsPlaying(FadeTween))
			FadeTween.Kill(false);
	}
	///Verifica se uma tween também esta em execução ou nao
	public bool TweenIsPlaying(Tween tween)
	{
		// A tween that was never created counts as not playing.
		if(tween == null)
			return false;
		else
			return tween.IsPlaying();
	}
	///obtem o alpha do objeto que contenha o Image ou o CanvasGroup
	private float GetAlpha()		
	{
		Image image = GetComponent<Image>();
		CanvasGroup canvasG = GetComponent<CanvasGroup>();

		// CanvasGroup takes precedence over Image. With neither present, alpha reads as 1 and
		// SetAlpha does nothing.
		if(canvasG != null)
			return canvasG.alpha;
		else if(image != null)
			return image.color.a;
		else
			return 1;
	}
	///muda o alpha do objeto que contenha o Image ou o CanvasGroup
	private void SetAlpha(float value)
	{
		Image image = GetComponent<Image>();
		CanvasGroup canvasG = GetComponent<CanvasGroup>();

		if(canvasG != null)
		{
			canvasG.SetAlpha(value);
		}
		else if(image != null)
		{
			image.SetAlpha(value);
		}
	}
	#endregion

	#region SetActive

	private void SetActiveAnimationIntro()
	{
		// The panel stays invisible for the whole delay and then appears at once when DefaultAlpha
		// is restored.
		SetAlpha(0);
		System.Action onCompleteIntro = () => {
			SetAlpha(DefaultAlpha);
		};
		
		// The delay goes in as whole thousandths of a second, truncated by the int cast.
		// IntroDelay 0.5 at time scale 1 gives 500, and 2.5 at time scale 2 gives 5000. Under one
		// millisecond becomes 0.
		TransitionTween = new DelayedCall((int)((UseDelay ? IntroDelay : 0) * 1000 * IntroTimeScale), onCompleteIntro, 1, false).Tween;
	}
	#endregion

	#region FromSides

	//somente do lado de fora do canvas
	private void ComeFromLeft()                
	{
		float delay = UseDelay ? IntroDelay : 0;
		//seleciona se a coordenada é relativa ao container ou ao canvas
		float X = (RelativeToContainerIntro) 
						? RectTransform.GetAnchorCoordinateFromOutsideOfContainerCoordinate( new Vector2(0,0)).x 
						: RectTransform.GetAnchorCoordinateFromOutsideOfCanvasCoordinate( new Vector2(0,0)).x;

		// The panel is placed off-screen immediately so it waits there during the delay. Only x
		// changes, and y stays at the saved default.
		RectTransform.SetAnchorsPosition(new Vector2(X, DefaultAnchorsPos.y));
		TransitionTween = DOTween.To(() => RectTransform.GetAnchorsPosition(),
		                              p => RectTransform.SetAnchorsPosition(p),
		                              DefaultAnchorsPos,
		                              IntroDuration * IntroTimeScale)
		                          .SetEase(GetIntroEase())
		                          .SetDelay(delay * IntroTimeScale)
		                          .SetUpdate(UseUpdate);
	}
	private void ComeFromRight()
	{
		float delay = UseDelay ? IntroDelay : 0;
		//seleciona se a coordenada é relativa ao container ou ao canvas
		float X = (RelativeToContainerIntro) 
						? RectTransform.GetAnchorCoordinateFromOutsideOfContainerCoordinate( new Vector2(1,0)).x 
						: RectTransform.GetAnchorCoordinateFromOutsideOfCanvasCoordinate( new Vector2(1,0)).x;

		RectTransform.SetAnchorsPosition(new Vector2(X, DefaultAnchorsPos.y));
		
		TransitionTween = DOTween.To(() => RectTransform.GetAnchorsPosition(),
		                              p => RectTransform.SetAnchorsPosition(p),
		                              DefaultAnchorsPos,
		                              IntroDuration * IntroTimeScale)
		                          .SetEase(GetIntroEase())
		                          .SetDelay(delay * IntroTimeScale)
		                          .SetUpdate(UseUpdate);
	}

	private void ComeFromTop()
	{
		float delay = UseDelay ? IntroDelay : 0;
		//seleciona se a coordenada é relativa ao container ou ao canvas
		float Y = (RelativeToContainerIntro) 
						? RectTransform.GetAnchorCoordinateFromOutsideOfContainerCoordinate( new Vector2(0,1)).y 
						: RectTransform.GetAnchorCoordinateFromOutsideOfCanvasCoordinate( new Vector2(0,1)).y;

		RectTransform.SetAnchorsPosition(new Vector2(DefaultAnchorsPos.x, Y));
		TransitionTween = DOTween.To(() => RectTransform.GetAnchorsPosition(),
		                              p => RectTransform.SetAnchorsPosition(p),
		                              DefaultAnchorsPos,
		                              IntroDuration * IntroTimeScale)
		                          .SetEase(GetIntroEase())
		                          .SetDelay(delay * IntroTimeScale)
		                          .SetUpdate(UseUpdate);
	}
	private void ComeFromDown()
	{
		float delay = UseDelay ? IntroDelay : 0;
		//seleciona se a coordenada é relativa ao container ou ao canvas
		float Y = (RelativeToContainerIntro) 
						? RectTransform.GetAnchorCoordinateFromOutsideOfContainerCoordinate( new Vector2(0,0)).y 
						: RectTransform.GetAnchorCoordinateFromOutsideOfCanvasCoordinate( new Vector2(0,0)).y;

		RectTransform.SetAnchorsPosition(new Vector2(DefaultAnchorsPos.x, Y));                   
		TransitionTween = DOTween.To(() => RectTransform.GetAnchorsPosition(),
		                              p => RectTransform.SetAnchorsPosition(p),
		                              DefaultAnchorsPos,
		                              IntroDuration * IntroTimeScale)
		                          .SetEase(GetIntroEase())
		                          .SetDelay(delay * IntroTimeScale)
		                          .SetUpdate(UseUpdate);
	}

	//posicao anchor na relacao ao canvas em que será a origem da animação 
	private void PlayCustomIntroPos()
	{
		float delay = UseDelay ? IntroDelay : 0;
		// CustomIntroPos is given in canvas anchor coordinates and converted into this rect's
		// anchor space.
		Vector2 newCoordinate = RectTransform.CanvasAnchorCoordinatesToThisAnchorCoordinates(CustomIntroPos);
			
		RectTransform.SetAnchorsPosition(newCoordinate);
			
		TransitionTween = DOTween.To(() => RectTransform.GetAnchorsPosition(),
		                              p => RectTransform.SetAnchorsPosition(p),
		                              DefaultAnchorsPos,
		                              IntroDuration * IntroTimeScale)
		                          .SetEase(GetIntroEase())
		                          .SetDelay(delay * IntroTimeScale)
		                          .SetUpdate(UseUpdate);
	}
	#endregion

	#region OnPlace

	private void IntroScale()
	{
		float delay = UseDelay ? IntroDelay : 0;
		float initialScaleValue = 0f; //scala inicial do objeto
		// Starts with x and y at zero and keeps the default z.
		RectTransform.localScale = new Vector3( DefaultScale.x*initialScaleValue, DefaultScale.x*initialScaleValue, DefaultScale.z ); // já modifica a escala direto
		
		// This scale tween sets no SetUpdate, so unlike the position and fade tweens it follows
		// Time.timeScale.
		TransitionTween = RectTransform.DOScale(DefaultScale, IntroDuration * IntroTimeScale)
			                             .SetEase(GetIntroEase())
			                             .SetDelay(delay * IntroTimeScale);									 //tween de scala

	}

	private void IntroFade()
	{
		float delay = UseDelay ? IntroDelay : 0;
		CanvasGroup cg = GetComponent<CanvasGroup>();
		Image img = GetComponent<Image>();

		// Set to 0 at once so the panel is hidden during the delay, before the fade begins.
		SetAlpha(0); //altera o valor do alpha para 0
		
		if(cg != null)												//caso tenha um canvas group
		{
			FadeTween = cg.DOFade(DefaultAlpha, IntroDuration * IntroTimeScale).SetDelay(delay * IntroTimeScale).SetUpdate(UseUpdate);		//tween do fade
		}
		else if(img != null)										//caso tenha um image
		{
			FadeTween = img.DOFade(DefaultAlpha, IntroDuration * IntroTimeScale).SetDelay(delay * IntroTimeScale).SetUpdate(UseUpdate);
		}	
	}
	#endregion

	#region Extra Fade

	private void PlayIntroExtraFade()                         //efeito fade _/
	{
		float delay = UseDelay ? IntroDelay : 0;
		SetAlpha(0);
		
		CanvasGroup cg = GetComponent<CanvasGroup>();
		Image img = GetComponent<Image>();

		if(cg != null)		//caso tenha um canvas group
		{
			// Both the extra-fade duration and its extra delay are fractions of IntroDuration.
			// With IntroDuration 0.5, fractions 0.45 and 0.1, no delay and scale 1, the fade
			// starts at 0.05 s and lasts 0.225 s, so it ends at 0.275 s, inside the 0.5 s move.
			FadeTween = cg.DOFade( DefaultAlpha, IntroDuration * IntroExtraFadeDuration * IntroTimeScale )
						  .SetDelay( (delay + IntroDuration * IntroExtraFadeDelay) * IntroTimeScale )
						  .SetUpdate(UseUpdate);  //tween do fade
		}
		else if(img != null) 	//caso tenha um image
		{
			FadeTween = img.DOFade( DefaultAlpha, IntroDuration * IntroExtraFadeDuration * IntroTimeScale )
						   .SetDelay( (delay + IntroDuration * IntroExtraFadeDelay) * IntroTimeScale )
						    .SetUpdate(UseUpdate);
		}
	}
	#endregion

	#region SetActive
	private void SetActiveAnimationOutro(System.Action onComplete = null)
	{
		// The panel is hidden first and then the caller is notified, both after OutroDelay.
		System.Action onCompleteOutro = () => {
											SetAlpha(0);                                        //functions a serem executadas no fim

											if(onComplete != null) onComplete();
										};
		
		// Mode 0 plays no extra fade. Only OutroTimeScale stretches the delay.
		TransitionTween = new DelayedCall((int)(OutroDelay * 1000 * OutroTimeScale), onCompleteOutro, 1, false).Tween;
	}
	#endregion
	#region ToSides                                           //somente do lado de fora do canvas
	private void GoLeft(System.Action onComplete = null)
	{
		float delay = OutroDelay;					   //retira o delay de intro antes de pegar as coordenadas para que seja possivel ir para fora
		//seleciona se a coordenada é relativa ao container ou ao canvas
		float X = (RelativeToContainerOutro) 
						? RectTransform.GetAnchorCoordinateFromOutsideOfContainerCoordinate( new Vector2(0,0)).x 
						: RectTransform.GetAnchorCoordinateFromOutsideOfCanvasCoordinate( new Vector2(0,0)).x;

		TransitionTween = DOTween.To(() => RectTransform.GetAnchorsPosition(),
									  p => RectTransform.SetAnchorsPosition(p),
									  new Vector2(X, DefaultAnchorsPos.y),
									  OutroDuration * OutroTimeScale)
							  .SetEase(GetOutroEase())
		                          .SetDelay(delay * OutroTimeScale)
								  .OnComplete( () => {
							        if(onComplete != null) onComplete();
								  })
		                          .SetUpdate(UseUpdate);    	
	}

	private void GoRight(System.Action onComplete = null)
	{
		float delay = OutroDelay;
		//seleciona se a coordenada é relativa ao container ou ao canvas
		float X = (RelativeToContainerOutro) 
						? RectTransform.GetAnchorCoordinateFromOutsideOfContainerCoordinate( new Vector2(1,0)).x 
						: RectTransform.GetAnchorCoordinateFromOutsideOfCanvasCoordinate( new Vector2(1,0)).x;

		TransitionTween = DOTween.To(() => RectTransform.GetAnchorsPosition(),
		                              p => RectTransform.SetAnchorsPosition(p),
		                              new Vector2(X, DefaultAnchorsPos.y),
		                              OutroDuration * OutroTimeScale)
		                          .SetEase(GetOutroEase())
		                          .SetDelay(delay * OutroTimeScale)
		                          .OnComplete( () => {
							        	if(onComplete != null) onComplete();
								  })
		                          .SetUpdate(UseUpdate);     
	}

	private void GoTop(System.Action onComplete = null)
	{
		float delay = OutroDelay;
		//seleciona se a coordenada é relativa ao container ou ao canvas
		float Y = (RelativeToContainerOutro) 
						? RectTransform.GetAnchorCoordinateFromOutsideOfContainerCoordinate( new Vector2(0,1)).y 
						: RectTransform.GetAnchorCoordinateFromOutsideOfCanvasCoordinate( new Vector2(0,1)).y;

		TransitionTween = DOTween.To(() => RectTransform.GetAnchorsPosition(),
		                              p => RectTransform.SetAnchorsPosition(p),
		                              new Vector2(DefaultAnchorsPos.x, Y),
		                              OutroDuration * OutroTimeScale)
		                          .SetEase(GetOutroEase())
		                          .SetDelay(delay * OutroTimeScale)
		                          .OnComplete( () => {
							        	if(onComplete != null) onComplete();
								  })
		                          .SetUpdate(UseUpdate);
	}

	private void GoDown(System.Action onComplete = null)
	{
		float delay = OutroDelay;
		//seleciona se a coordenada é relativa ao container ou ao canvas
		float Y = (RelativeToContainerOutro) 
						? RectTransform.GetAnchorCoordinateFromOutsideOfContainerCoordinate( new Vector2(0,0)).y 
						: RectTransform.GetAnchorCoordinateFromOutsideOfCanvasCoordinate( new Vector2(0,0)).y;
		
		TransitionTween = DOTween.To(() => RectTransform.GetAnchorsPosition(),
		                              p => RectTransform.SetAnchorsPosition(p),
		                              new Vector2(DefaultAnchorsPos.x, Y),
		                              OutroDuration * OutroTimeScale)
		                          .SetEase(GetOutroEase())
		                          .SetDelay(delay * OutroTimeScale)
		                          .OnComplete( () => {
							        	if(onComplete != null) onComplete();
								  })
		                          .SetUpdate(UseUpdate);
	}

	//posicao anchor na relacao ao canvas em que será a destino da animação 
	private void PlayCustomOutroPos(System.Action onComplete = null)
	{
		float delay = OutroDelay;    //retira o delay de intro antes de pegar as coordenadas para que seja possivel ir para fora
		// CustomOutroPos is given in canvas anchor coordinates and converted into this rect's
		// anchor space.
		Vector2 newCoordinate = RectTransform.CanvasAnchorCoordinatesToThisAnchorCoordinates(CustomOutroPos);

		TransitionTween = DOTween.To(() => RectTransform.GetAnchorsPosition(),
		                              p => RectTransform.SetAnchorsPosition(p),
		                              newCoordinate,
		                              OutroDuration * OutroTimeScale)
		                          .SetEase(GetOutroEase())
		                          .SetDelay(delay * OutroTimeScale)
		                          .OnComplete( () => {
							        	if(onComplete != null) onComplete();
								  })
		                          .SetUpdate(UseUpdate);
	}
	#endregion

	#region OnPlace

	private void OutroScale(System.Action onComplete = null)
	{
		float delay = OutroDelay;
		float initialScaleValue = 0f; //scala inicial do objeto
		// Snaps to full default scale first, so the shrink always starts from full size even after
		// an interrupted intro scale.
		RectTransform.localScale = DefaultScale; // já modifica a escala direto
		TransitionTween = RectTransform.DOScale( new Vector3( DefaultScale.x*initialScaleValue, DefaultScale.x*initialScaleValue, DefaultScale.z ), OutroDuration * OutroTimeScale)
			                             .SetEase(GetOutroEase())
			                             .SetDelay(delay * OutroTimeScale)
		                          		.OnComplete( () => {
											if(onComplete != null) onComplete();
										})
			                             ;	
	}

	private void OutroFade(System.Action onComplete = null)	
	{
		Image img = GetComponent<Image>();
		CanvasGroup cg = GetComponent<CanvasGroup>();
		float delay = OutroDelay;
		
		if(cg != null)	      //caso tenha um canvas group
		{
			TransitionTween = cg.DOFade(0, OutroDuration * OutroTimeScale).SetDelay(delay * OutroTimeScale).OnComplete(() => {if(onComplete != null) onComplete();}).SetUpdate(UseUpdate);	
		}	
		else if(img != null)
		{
			FadeTween = img.DOFade(0, OutroDuration * OutroTimeScale).SetDelay(delay * OutroTimeScale).OnComplete(() => {if(onComplete != null) onComplete();}).SetUpdate(UseUpdate);	
		}
	}
	#endregion

	#region Extra Fade

	private void PlayOutroExtraFade()            //efeito de fade _^
	{
		Image img = GetComponent<Image>();
		CanvasGroup cg = GetComponent<CanvasGroup>();
		float delay = OutroDelay;

		if(cg != null)		//caso tenha um canvas group
		{
			// With OutroDuration 0.5, fractions 0.5 and 0.5, no delay and scale 1, the fade starts
			// at 0.25 s and lasts 0.25 s, so it ends at 0.5 s together with the move.
			FadeTween = cg.DOFade( 0, OutroDuration * OutroExtraFadeDuration * OutroTimeScale)
								.SetDelay((delay + OutroDuration * OutroExtraFadeDelay) * OutroTimeScale)
								.SetUpdate(UseUpdate);
		}
		else if(img != null)	//caso tenha um image
		{
			FadeTween = img.DOFade(0, OutroDuration * OutroExtraFadeDuration * OutroTimeScale)
							.SetDelay((delay + OutroDuration * OutroExtraFadeDelay) * OutroTimeScale)
							.SetUpdate(UseUpdate);
		}
	}
	#endregion
}
