/*
 * Drives the Dracula event. It registers itself with the game-play controller on wake, and
 * ShowDracula rewinds and plays the bat-spawning animation and starts the thunder light show. Each
 * SpawnBats call then restarts the instantiator's flying-horde coroutine with a count chosen from
 * the muffins gathered and the number of calls so far. After PlayerDiedWhileAnimating, spawning
 * stops until the next ShowDracula.
 */
using UnityEngine;

public class Dracula : MonoBehaviour {

	public Thunderstrike thunderStrike;


	Animation draculaAnime;

	int[] MORE_BATS_AT = new int[] {10,15,20};

    int batspawnCalls = 0;

    bool playerDiedWhileAnimating = false;

	// Use this for initialization
	void Awake () {

        GamePlayController.Instance.RegisterDracula(this);
		draculaAnime = animation;
	}

    public void PlayerDiedWhileAnimating()
    {
        playerDiedWhileAnimating = true;
    }
	
	public void ShowDracula()
    {
        batspawnCalls = 0;
        playerDiedWhileAnimating = false;
        animation["Dracula_spawn_bats"].time = 0;
		draculaAnime.Play("Dracula_spawn_bats");

		thunderStrike.StartLightShow();
	}

    public void SpawnBats()
    {
        if (!playerDiedWhileAnimating)
        {
            batspawnCalls++;


            // With 12 muffins the first call passes 0 and later calls pass 1. With 18 muffins
            // every call passes 1. Above 20, the second call passes 2 and the others pass 1.
            int afterThis = 0;
            if (GamePlayController.Handler.MuffinsGathered <= MORE_BATS_AT[1])
            {
                if (batspawnCalls > 1)//there was a problem if the player died here, the muffin value was not getting updated on time and hence the bats were < number
                    afterThis = 1;
            }
            else if (GamePlayController.Handler.MuffinsGathered <= MORE_BATS_AT[2])
            {
                afterThis = 1;
            }
            else
            {
                if (batspawnCalls == 2)
                    afterThis = 2;
                else
                    afterThis = 1;
            }

            Instantiator.Instance.StopCoroutine("SpawnFlyingHorde");
            Instantiator.Instance.StartCoroutine("SpawnFlyingHorde", afterThis);
        }
        
    }
}
