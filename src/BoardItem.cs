/*
 * Drives one numbered tile on the main board: it turns its power-of-two amount into a short label,
 * a theme colour and a sprite, and feeds pointer input to the trace manager for the current game
 * state. Pointer down starts a trace, entering adds this tile and pointer up releases it. Clicks
 * run the delete, merge and shuffle boosters. The move methods keep BoardManager's BoardItems grid
 * in step with row and column and tween the tile to BoardLocations. GainCoin flies the tile's coin
 * to the shop button and adds one credit.
 */
using System;
using System.Collections;
using System.Globalization;
using Firebase.Analytics;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BoardItem : MonoBehaviour,IPointerDownHandler,IPointerUpHandler,IPointerEnterHandler,IPointerExitHandler,IPointerClickHandler
{

	public int row,column;
	public int amount;
	public string amountofUI;
	public bool hasCoin;
	public GameObject coin;
	public Image innerCircle;
	public Sprite KImage;
	public Sprite DefaultImage;
	
	public Color color;
	/// <summary>
	/// Builds the label from the base-2 exponent: every ten doublings is one suffix step, and the
	/// remainder gives the mantissa. For 2048, the log is 11, so the unit is 1 and the part is 1,
	/// giving "2K". For 512, the log is 9 and the unit is 0, so the label is plain "512".
	/// </summary>
	public void setAmountAndUI()
	{
		int numLog2 = (int)Mathf.Log((float)amount, 2);


		int unitIndex = numLog2 / 10;

		int numberPart = numLog2 % 10;
		switch (unitIndex)
		{
			case 0:
				amountofUI = "" + amount;
				break;
			case 1:
				amountofUI = Math.Pow(2,numberPart) + "K";
				break;
			case 2:
				amountofUI = Math.Pow(2,numberPart) + "M";
				break;
			case 3:
				amountofUI = Math.Pow(2,numberPart) + "B";
				break;
			case 4:
				amountofUI = Math.Pow(2,numberPart) + "t";
				break;
			case 5:
				amountofUI = Math.Pow(2,numberPart) + "q";
				break;
			case 6:
				amountofUI = Math.Pow(2,numberPart) + "Q";
				break;
			case 7:
				amountofUI = Math.Pow(2,numberPart) + "s";
				break;
			case 8:
				amountofUI = Math.Pow(2,numberPart) + "S";
				break;
			default:
				amountofUI = amount.ToString("#E0", CultureInfo.InvariantCulture);
				break;
		}

		// A part of 0 (1K, 1M, 1024 and so on) takes index 9, and parts 1 to 9 take 0 to 8, so
		// BallColors needs at least ten entries. For 2048 the index is 0.
		int colorIndex = 0;
		if (numberPart == 0)
		{
			colorIndex = 9;
		}
		else
		{
			colorIndex = numberPart - 1;
		}

		color = ThemeManager.instance.BallColors[colorIndex];

		// The K image goes with odd suffix steps (K, B, q, s). Even steps, plain numbers and
		// exponent labels use the default image.
		if (amountofUI.Contains("K")|| amountofUI.Contains("B") ||amountofUI.Contains("q")||amountofUI.Contains("s"))
		{
			GetComponent<Image>().sprite = KImage;
		}
		else
			GetComponent<Image>().sprite = DefaultImage;

		if (hasCoin)
		{
			coin.SetActive(true);
		}
		
		GetComponentInChildren<TMP_Text>().text = amountofUI;
		GetComponent<UnityEngine.UI.Image>().color = color;
		// The inner circle repeats the tile colour at 0.75 alpha, which AddMeAnimation fades out
		// and then restores.
		innerCircle.GetComponent<UnityEngine.UI.Image>().color = new Color(color.r, color.g, color.b, 0.75f);
	}

	/// <summary>
	/// A trace starts only while playing or paused for swap-two. The tutorial uses its own trace
	/// manager.
	/// </summary>
	public void OnPointerDown(PointerEventData eventData)
	{
		if (GameDataController.instance.gamestate == GameDataController.GameState.PausedForSwapTwo ||
		    GameDataController.instance.gamestate == GameDataController.GameState.Playing)
		{
			TraceManager.instance.StartCollecting();
			TraceManager.instance.TryAddMe(gameObject);
		}

		if (GameDataController.instance.gamestate == GameDataController.GameState.Tutorial)
		{
			TraceManagerForTutorial.instance.StartCollecting();
			TraceManagerForTutorial.instance.TryAddMe(gameObject);
		}
		
		
		
	}


	/// <summary>
	/// Grows the inner circle to 1.35 while its alpha runs from 0.75 to 0 over the same half
	/// second. On completion the scale returns to 1 and the alpha to 0.75, ready for the next
	/// highlight. The update callback checks for null because the tile can be destroyed mid-tween.
	/// </summary>
	public void AddMeAnimation()
	{
		LeanTween.scale(innerCircle.gameObject, new Vector2(1.35f, 1.35f), 0.5f)
			.setEaseOutCirc().setOnComplete(() =>
			{
				innerCircle.transform.localScale =  Vector2.one;
				innerCircle.GetComponent<Image>().color=new Color(innerCircle.GetComponent<Image>().color.r, innerCircle.GetComponent<Image>().color.g, innerCircle.GetComponent<Image>().color.b, 0.75f);
			});
		LeanTween.value(0.75f, 0f, 0.5f).setOnUpdate(delegate(float val) {
			if(innerCircle!=null)
				innerCircle.GetComponent<Image>().color=new Color(innerCircle.GetComponent<Image>().color.r, innerCircle.GetComponent<Image>().color.g, innerCircle.GetComponent<Image>().color.b, val);});
	}



	/// <summary>
	/// Pulses the tile once. Afterwards, if the amount beats the recorded highest tile and is above
	/// 8, it becomes the new record and triggers the burst effect.
	/// </summary>
	public void AnimateAfterMerge()
	{
		LeanTween.scale(gameObject, new Vector2(1.3f, 1.3f), 0.1f).setEaseOutQuint().setLoopPingPong(1)
			.setOnComplete(() =>
			{
				gameObject.transform.localScale = Vector2.one;
				if (amount > GameDataController.instance.HighsBoardItemScore && amount > 8)
				{
					GameDataController.instance.HighsBoardItemScore = amount;
					StartCoroutine(HigestButtonAnimation());
				}
			});
	}

	/// <summary>
	/// Waits one frame, then spawns the burst in the tile's colour under the tile's grandparent, so
	/// the effect is not a child of the tile.
	/// </summary>
	IEnumerator HigestButtonAnimation()
	{
		yield return null;
		SoundManager.instance.PlaySoundFx2("correctWord");
		GameObject burstAnimation = Instantiate(LevelManager.instance.BurstPrefab, transform.position, Quaternion.identity);
		burstAnimation.transform.SetParent(transform.parent.parent.transform);
		var burstAnimationController = burstAnimation.GetComponent<BurstAnimationController>();
		burstAnimationController.particleColor = color;
		burstAnimationController.type = 1;
		burstAnimationController.circleCount = 20;
		burstAnimationController.fdistancefrom = 60f;
		burstAnimationController.fdistanceto = 300f;
		burstAnimationController.BrustForHighestButton();
	}




	public  void OnPointerClick(PointerEventData eventData)
	{
		// The grid cell is cleared and the state set to Paused before the shrink tween. Board
		// logic then sees the slot empty, and further clicks fall outside the delete state while
		// the tween runs.
		if (GameDataController.instance.gamestate == GameDataController.GameState.PausedForDelete)
		{
				FirebaseAnalytics.LogEvent("ce_booster_delete_click");
				GameDataController.instance.gamestate = GameDataController.GameState.Paused;
				BoardManager.instance.BoardItems[row, column] = null;
				SoundManager.instance.PlaySoundFx("pop");
				LeanTween.scale(gameObject, Vector2.zero, 0.4f).setEaseInBack().setOnComplete(() =>
				{
					Destroy(this.gameObject);
					BoardManager.instance.StartCoroutine(BoardManager.instance.ResetBoardAfterSwipe());
					GameDataController.instance.gamestate = GameDataController.GameState.Playing;
					GameUIManager.instance.DisableSwipeForTwoPanel();
					// Credit is charged only when the booster was not granted by a rewarded video.
					// The flag is then cleared for the next use.
					if (!AdsController.instance.isfromRewardedVideo)
					{
						GameDataController.instance.UpdateCreditAfterUsingBooster(BoosterButtons.Delete); 

					}
					AdsController.instance.isfromRewardedVideo = false;
				});
		}
		else if (GameDataController.instance.gamestate == GameDataController.GameState.PausedForMerge)
		{
			SoundManager.instance.PlaySoundFx("success");
			StartCoroutine(TraceManager.instance.MergeButtonClick(gameObject));
		}
		else if (GameDataController.instance.gamestate == GameDataController.GameState.PausedForShuffle)
		{
			SoundManager.instance.PlaySoundFx("moveword");
			BoardManager.instance.ShuffleBoard();
		}
	}

	/// <summary>
	/// Any non-tutorial state releases the main trace, not just the states that start one.
	/// </summary>
	public void OnPointerUp(PointerEventData eventData)
	{
		if (GameDataController.instance.gamestate == GameDataController.GameState.Tutorial)
		{
			TraceManagerForTutorial.instance.ReleaseCollecting();
		}
		else
		{
			TraceManager.instance.ReleaseCollecting();
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		
		if (GameDataController.instance.gamestate == GameDataController.GameState.Tutorial)
		{
			TraceManagerForTutorial.instance.TryAddMe(gameObject);
		}
		else
		{
			TraceManager.instance.TryAddMe(gameObject);
		}
		
	}

	public void OnPointerExit(PointerEventData eventData)
	{

	}

	/// <summary>
	/// Cancels this tile's tweens so their callbacks do not touch a destroyed object.
	/// </summary>
	private void OnDestroy()
	{
		LeanTween.cancel(gameObject);
	}

	/// <summary>
	/// Frees the old grid cell before writing the new one. If the target equals the current cell,
	/// the cell still ends up holding this tile.
	/// </summary>
	public void MoveDown(int toX, int toY)
	{
		float movetime = GameDataController.instance.AnimationDuration;
		BoardManager.instance.BoardItems[row, column] = null;
		row = toX;
		column = toY;
		
		BoardManager.instance.BoardItems[row, column] = gameObject;
		LeanTween.moveLocal(gameObject, BoardManager.instance.BoardLocations[toX, toY],
				movetime)
			.setEaseOutBounce().setOnComplete(() =>
			{
			});
	}

	/// <summary>
	/// Places the tile above the last row of its column and drops it into its own cell. A tile
	/// landing in the last row starts 550 units up with 1.5 times the duration; others start 150
	/// units up.
	/// </summary>
	public void MoveDown()
	{
		float movetime = GameDataController.instance.AnimationDuration;
		if (row == BoardManager.instance.row - 1)
		{
			gameObject.transform.localPosition = BoardManager.instance.BoardLocations[BoardManager.instance.row-1, column] +
				new Vector2(0, 550);
			movetime = GameDataController.instance.AnimationDuration * 1.5f;
		}
		else
		{
			gameObject.transform.localPosition = BoardManager.instance.BoardLocations[BoardManager.instance.row-1, column] + 
				new Vector2(0, 150);
		}
		LeanTween.moveLocal(gameObject, BoardManager.instance.BoardLocations[row, column],
				movetime)
			.setEaseOutBounce().setOnComplete(() =>
			{
			});
	}

	public void Move()
	{
		float movetime = GameDataController.instance.AnimationDuration;

		LeanTween.moveLocal(gameObject, BoardManager.instance.BoardLocations[row, column], movetime).setOnComplete(
			() =>
			{
			});
	}

	/// <summary>
	/// Shuffle moves take twice the normal animation duration.
	/// </summary>
	public void MoveForShuffle()
	{
		float movetime = GameDataController.instance.AnimationDuration*2;
		LeanTween.moveLocal(gameObject, BoardManager.instance.BoardLocations[row, column], movetime).setEaseInOutBack().setOnComplete(
			() =>
			{
			});
	}


	public void Popup()
	{
		LeanTween.scale(gameObject, new Vector2(1.25f, 1.25f), 0.5f).setLoopPingPong(1).setOnComplete(() =>
		{
			transform.localScale = Vector2.one;
		});
	}

	/// <summary>
	/// Clearing hasCoin first means later calls return at once, so each coin pays out at most once.
	/// </summary>
	public void GainCoin()	{
		if (!hasCoin)
		{
			return;
		}
		
		hasCoin = false;
		
		GameObject ShopButton = BoardManager.instance.ShopButton;
		var canvas = gameObject.GetComponentInParent<Canvas>();
		var localScale = canvas.transform.localScale;
		var shopbuttonwidth = BoardManager.instance.ShopButtonposition.gameObject.GetComponent<RectTransform>().rect.width * localScale.x;
		// Target is the left edge of the shop button. Half its rect width is scaled by the canvas
		// scale to turn it into world units.
		Vector3 shopposition =  BoardManager.instance.ShopButtonposition.transform.position + new Vector3( (-1*shopbuttonwidth/2),0,0);
		
		
		if (coin != null)
		{
			// Random offset for the path's second point. At a width of 1080, this is from 135 up
			// to, but not including, 216.
			int rand = UnityEngine.Random.Range(UnityEngine.Screen.width/8, UnityEngine.Screen.width/5);
			
			// Reparenting to the canvas keeps the coin moving independently of the tile's own
			// transform.
			coin.transform.SetParent(canvas.transform);

			LeanTween.scale(coin.gameObject, new Vector2(1.8f, 1.8f), 0.25f).setEaseOutQuint();
			// First the coin pops up and left while scaling to 1.8. Then it follows a four-point
			// path ending at the shop, and only then is it destroyed and the credit label
			// refreshed.
			LeanTween.move(coin.gameObject,coin.transform.position+ new Vector3(-25,50,0), 0.25f).setEaseOutQuint().setOnComplete(() =>
			{
				SoundManager.instance.PlaySoundFx2("getcoin",0.35f);
				float time = 0.35f;
				LeanTween.move(coin.gameObject,
					new Vector3[]
					{
						coin.gameObject.transform.position, new Vector3(shopposition.x-rand/2, shopposition.y-rand/2, 0),
						new Vector3(Screen.width / 2, Screen.height * 4 / 5, 0),shopposition
					},
					time).setDelay(0.1f).setEaseOutQuad().setOnComplete(() =>
				{
					Destroy(coin.gameObject);
					GameDataController.instance.credit++;
					ShopButton.GetComponentInChildren<Text>().text = GameDataController.instance.credit.ToString();
				}); 
			});
		}
		
	}
}
