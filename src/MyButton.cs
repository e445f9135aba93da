/*
 * Extends the UI button to use fixed white and light-blue tints and to report click, press and
 * release to UserInputManager. Each handler edits colorVar, a saved copy of the ColorBlock, and
 * reassigns colors, since the block is a struct and must be written back whole. Pressing tints the
 * highlight light blue, while release and click return it to white. The pointer id is passed while
 * touches are active, otherwise -1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Classe che prende il comportamento del bottone, estendendola, per aggiungere visuali e pulsanti lunghi
/// </summary>
public class MyButton : Button
{
	ColorBlock colorVar;

	protected override void Start()
	{
		base.Start();
		colorVar = colors;
		colorVar.normalColor = new Color(1, 1, 1, 1);
		colorVar.highlightedColor = new Color(1, 1, 1, 1);
		colorVar.pressedColor = new Color(118 / 255f, 221 / 255f, 1, 1);
		colors = colorVar;
	}

	public override void OnPointerClick(PointerEventData eventData)
	{
		base.OnPointerClick(eventData);
		colorVar.highlightedColor = new Color(1, 1, 1, 1);
		if (interactable)
		{
			if (Input.touchCount > 0)
			{
				UserInputManager.TriggerButtonClickEvent(gameObject, eventData.pointerId, eventData.clickCount);
			}
			else
			{
				UserInputManager.TriggerButtonClickEvent(gameObject, -1, eventData.clickCount);
			}

		}
		colors = colorVar;
	}

	public override void OnPointerDown(PointerEventData eventData)
	{
		// Press events and the blue highlight happen only while the button is interactable.
		if (interactable)
		{
			colorVar.highlightedColor = new Color(118 / 255f, 221 / 255f, 1, 1);
			if (Input.touchCount > 0)
			{
				UserInputManager.TriggerButtonDownEvent(gameObject, eventData.pointerId);
			}
			else
			{
				UserInputManager.TriggerButtonDownEvent(gameObject, -1);
			}
			colors = colorVar;
		}
	}

	public override void OnPointerUp(PointerEventData eventData)
	{
		base.OnPointerUp(eventData);
		colorVar.highlightedColor = new Color(1, 1, 1, 1);
		if (interactable)
		{
			if (Input.touchCount > 0)
			{
				UserInputManager.TriggerButtonUpEvent(gameObject, eventData.pointerId);
			}
			else
			{
				UserInputManager.TriggerButtonUpEvent(gameObject, -1);
			}
		}
		colors = colorVar;
	}
}
