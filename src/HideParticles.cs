using UnityEngine;

public class HideParticles : MonoBehaviour 
{   
	Transform myTransform;
	public GameObject[] particles;
	/// <summary>
	/// Remembers the last state applied, so SetActive runs only when x crosses into or out of the
	/// range, not every frame.
	/// </summary>
	private bool active = true;
	
	void Start()
	{
		myTransform = transform;
	}
	
	void Update()
	{
		// The bounds are exclusive, so at exactly x = 12 or x = -12 the particles are hidden.
		if(myTransform.position.x > -12.0f && myTransform.position.x < 12.0f)
		{
			if(!active)
			{
				for(int c = 0; c < particles.Length; c++)
				{
					particles[c].SetActive(true);
				}
			
				active = true;
			}
		}
		else
		{
			if(active)
			{
				for(int c = 0; c < particles.Length; c++)
				{
					particles[c].SetActive(false);
				}
			
				active = false;
			}
		}
	}
}
