/*
 * Plays two staggered fly-by animations, each with a random plane model. StartAnim spawns a plane
 * under the first animator and fires its trigger, waits 13 seconds, then does the same for the
 * second. Each spawned plane is queued, and each spawn schedules a removal 16 seconds later of the
 * oldest queued plane, so the first goes at 16 seconds and the second at 29.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RandomPlaneAnimations : MonoBehaviour
{
	[SerializeField]
	private Animator firstAnimatorController;
	[SerializeField]
	private Animator secondAnimatorController;
	private List<GameObject> objectToDestroy;

	private PlaneName[] planesName = new PlaneName[] { PlaneName.AirbusA350, PlaneName.AirbusA380, PlaneName.Boeing747, PlaneName.Boeing777, PlaneName.Bombardier, PlaneName.Concorde, PlaneName.Embraer195};


	public void PlayAnimation()
	{
		StartCoroutine(StartAnim());
	}

	private IEnumerator StartAnim()
	{
		objectToDestroy = new List<GameObject>();
		InstantiatePlane(planesName[Random.Range(0, planesName.Length)].ToString(), firstAnimatorController.transform);
		// Random.Range with ints excludes its upper bound, so the trigger name is "1" or "2".
		firstAnimatorController.SetTrigger(Random.Range(1, 3).ToString());
		yield return new WaitForSeconds(13);
		InstantiatePlane(planesName[Random.Range(0, planesName.Length)].ToString(), secondAnimatorController.transform);
		secondAnimatorController.SetTrigger(Random.Range(1, 3).ToString());
	}

	private void InstantiatePlane(string planeName, Transform parent)
	{
		PlaneVisuals plane = Instantiate(Resources.Load<GameObject>("Airplanes/Graphics/" + planeName + "-Graphics"), parent).GetComponent<PlaneVisuals>();
		// Removes the network components so the copy plays only as a local visual.
		Destroy(plane.GetComponent<PhotonView>());
		Destroy(plane.GetComponent<TransformSync>());
		plane.transform.localPosition = Vector3.zero;
		plane.transform.localRotation = Quaternion.identity;
		plane.HideJetFire();
		// Lights are on before hour 7 and after hour 19.
		if (LevelManager.Instance.gameTimeManager.GetHourOfDay() < 7 || LevelManager.Instance.gameTimeManager.GetHourOfDay() > 19)
		{
			plane.TurnOnLights(true);
		}
		else
		{
			plane.TurnOnLights(false);
		}
		plane.planeShadow.SetActive(false);
		objectToDestroy.Add(plane.gameObject);
		plane.HideMultiplayername();
		StartCoroutine(DestroyObject());
	}

	private IEnumerator DestroyObject()
	{
		yield return new WaitForSeconds(16);
		// The count check skips removal when the list is already empty.
		if(objectToDestroy.Count > 0)
		{
			Destroy(objectToDestroy[0]);
			objectToDestroy.RemoveAt(0);
		}
	}

	private void OnDestroy()
	{
		StopAllCoroutines();
	}
}
