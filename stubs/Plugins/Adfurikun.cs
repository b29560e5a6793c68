// Stand-in for the Adfurikun movie reward SDK: records each call; no movie is ever prepared, and one asked to play reports CLOSE_AD (closed without reward) to the source object's MovieRewardCallback.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdfurikunMovieRewardUtility : MonoBehaviour
{
	public enum ADF_MovieStatus { PREPARE_SUCCESS, PREPARE_PLAY, FINISHED_PLAY, END_FAILURE, CLOSE_AD }

	public static readonly List<string> events = new List<string>();

	GameObject srcObject;

	// nothing is ever prepared: PREPARE_SUCCESS never comes
	public void initializeMovieReward()
	{
		events.Add("initializeMovieReward");
	}

	public void setMovieRewardSrcObject(GameObject obj)
	{
		events.Add("setMovieRewardSrcObject");
		srcObject = obj;
	}

	public void playMovieReward()
	{
		events.Add("playMovieReward");
		if (srcObject != null) {
			srcObject.SendMessage("MovieRewardCallback", new ArrayList { ADF_MovieStatus.CLOSE_AD, "", "" }, SendMessageOptions.DontRequireReceiver);
		}
	}
}
