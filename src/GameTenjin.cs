/*
 * Connects the Tenjin SDK instance at startup and connects again each time the application resumes
 * from pause.
 */
using UnityEngine;

public class GameTenjin : BaseGameManager<GameTenjin>
{
	private void Start()
	{
		Tenjin tenjin = Tenjin.getInstance("YOUR_TENJIN_API_KEY");
		tenjin.Connect();
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		if (!pauseStatus)
		{
			Tenjin tenjin = Tenjin.getInstance("YOUR_TENJIN_API_KEY");
			tenjin.Connect();
		}
	}
}
