/*
 * Tutorial version of a board tile. It works only with TraceManagerForTutorial and
 * BoardManagerForTutorial, maps a fixed set of amounts to colours and labels, and offers the same
 * highlight, merge, move and popup tweens as the main tile, without boosters or coins.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class BoardItem1 : MonoBehaviour,IPointerDownHandler,IPointerUpHandler,IPointerEnterHandler
{

	public int row,column;
	public int amount;
	public string amountofUI;
	public Image innerCircle;
	public Color color,color2,color4,color8,color16,color32;

	/// <summary>
	/// Only 2, 4, 8, 16 and 32 keep their value and inspector colour. Any other amount, including
	/// 0, is rewritten to 32768 with the label "32K" and GameDataController's 32K colour. The label
	/// goes to a legacy Text child, not TextMeshPro.
	/// </summary>
	public void setAmountAndUI()
	{
		switch (amount)
		{

			case 2:
				amount = 2;
				amountofUI = "2";
				color = color2;
				break;
			case 4:
				amount = 4;
				amountofUI = "4";
				color = color4;
				break;
			case 8:
				amount = 8;
				amountofUI = "8";
				color = color8;
				break;
			case 16:
				amount = 16;
				amountofUI = "16";
				color = color16;
				break;
			case 32:
				amount = 32;
				amountofUI = "32";
				color = color32;
				break;
			default:
				amount = 32768;
				amountofUI = "32K";
				color = GameDataController.instance.boardItemColor32K;
				break;
		}

		
		GetComponentInChildren<Text>().text = amountofUI;
		GetComponent<UnityEngine.UI.Image>().color = color;
		innerCircle.GetComponent<UnityEngine.UI.Image>().color = new Color(color.r, color.g, color.b, 0.75f);
	}

	/// <summary>
	/// Pointer input always goes to the tutorial trace manager, whatever the game state.
	/// </summary>
	public void OnPointerDown(PointerEventData eventData)
	{
		TraceManagerForTutorial.instance.StartCollecting();
		TraceManagerForTutorial.instance.TryAddMe(gameObject);
	}


	/// <summary>
	/// Inner circle grows to 1.35 and fades from 0.75 alpha over half a second. It is then reset to
	/// scale 1 and alpha 0.75; the null check covers destruction mid-fade.
	/// </summary>
	public void AddMeAnimation()
	{
		LeanTween.scale(innerCircle.gameObject, new Vector2(1.35f, 1.35f), 0.5f).setEaseOutCirc().setOnComplete(() =>
		{
			innerCircle.transform.localScale = Vector2.one;
			innerCircle.GetComponent<UnityEngine.UI.Image>().color = new Color(innerCircle.GetComponent<UnityEngine.UI.Image>().color.r,
				innerCircle.GetComponent<UnityEngine.UI.Image>().color.g, innerCircle.GetComponent<UnityEngine.UI.Image>().color.b, 0.75f);
		});
		LeanTween.value(0.75f, 0f, 0.5f).setOnUpdate(delegate(float val)
		{
			if (innerCircle != null)
				innerCircle.GetComponent<UnityEngine.UI.Image>().color = new Color(innerCircle.GetComponent<UnityEngine.UI.Image>().color.r,
					innerCircle.GetComponent<UnityEngine.UI.Image>().color.g, innerCircle.GetComponent<UnityEngine.UI.Image>().color.b, val);
		});
	}



	/// <summary>
	/// Pulses once to 1.3 and back. Unlike the main tile, no highest-tile record or burst follows.
	/// </summary>
	public void AnimateAfterMerge()
	{
		LeanTween.scale(gameObject, new Vector2(1.3f, 1.3f), 0.1f).setEaseOutQuint().setLoopPingPong(1).setOnComplete(() =>
		{
			gameObject.transform.localScale = Vector2.one;
		});
	}


	public void OnPointerUp(PointerEventData eventData)
	{
		TraceManagerForTutorial.instance.ReleaseCollecting();
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		TraceManagerForTutorial.instance.TryAddMe(gameObject);
	}

	/// <summary>
	/// Logs the destroyed tile's name and cancels its tweens so no callback runs afterwards.
	/// </summary>
	void OnDestroy()
	{
		Debug.Log("ondestroy "+gameObject.name);
		LeanTween.cancel(gameObject);
	}

	/// <summary>
	/// The tween runs for AnimationDuration, the value left after the last assignment. The old cell
	/// is freed before the new one is written, matching the main tile.
	/// </summary>
	public void MoveDown(int toX, int toY)
	{
		float distance = Vector2.Distance(new Vector2(toX, toY), new Vector2(row, column)) * (0.075f);
		distance = Mathf.Abs(toX - row) * GameDataController.instance.AnimationDuration;
		distance = GameDataController.instance.AnimationDuration;
		BoardManagerForTutorial.instance.BoardItems[row, column] = null;
		row = toX;
		column = toY;
		BoardManagerForTutorial.instance.BoardItems[row, column] = gameObject;
		LeanTween.moveLocal(gameObject, BoardManagerForTutorial.instance.BoardLocations[toX, toY], distance)
			.setEaseOutBounce().setOnComplete(() =>
			{
			});
	}

	/// <summary>
	/// Unlike the main tile, it does not move the tile to a spawn point first. It tweens from
	/// wherever it sits to its cell in a fixed 0.35 seconds.
	/// </summary>
	public void MoveDown()
	{
		float distance = (BoardManagerForTutorial.instance.row - row) * (0.075f);
		distance = Mathf.Abs(4.5f - row) * GameDataController.instance.AnimationDuration;
		distance = GameDataController.instance.AnimationDuration;
		distance = 0.35f;
		LeanTween.moveLocal(gameObject, BoardManagerForTutorial.instance.BoardLocations[row, column], distance)
			.setEaseOutBounce();
	}

	public void Move()
	{
		float distance = (BoardManagerForTutorial.instance.row - row) * (0.075f);
		distance = GameDataController.instance.AnimationDuration;
		LeanTween.moveLocal(gameObject, BoardManagerForTutorial.instance.BoardLocations[row, column], distance).setOnComplete(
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
}
