/*
 * Handles whatever enters the pit trigger. It fires the optional flame burst, then routes the
 * collider by layer. Living players and enemies, and muffins outside Christmas levels, go to the
 * current game handler, with the respawn point for players. Layer 23 objects get an Explode
 * message, layer 25 ice cubes are forced to break, and anything else except the ground layer is
 * deactivated.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class FallOffTrigger : MonoBehaviour {
    
    public Transform playerRespawnPoint;
    public ParticleEmitter flamesPitOneShot;

    


    void OnTriggerEnter(Collider col)
    {
        if (flamesPitOneShot)
        {
            flamesPitOneShot.Emit();
        }
        //player
        if (col.gameObject.layer == 10)
        {
            PlayerController pc = col.GetComponent<PlayerController>();
            if(pc.Alive)
            GamePlayController.Handler.OnPlayerFallThroughHole(col.GetComponent<PlayerController>(), playerRespawnPoint.position);
        }
        else if(col.gameObject.layer == 9)
        {
            EnemyModel model = col.GetComponent<EnemyModel>();

            if(model && !model.IsDead)
            GamePlayController.Handler.OnEnemyFallThroughHole(model);
        }
        else if (col.gameObject.layer == 13)
        {
            //i also need the condition that forces muffins not to die in chrsitmas levels... or death may hasppen...
            if(!GamePlayController.Instance.ChristmasLevelLoaded)
            GamePlayController.Handler.OnMuffinFallThroughHole(col.GetComponent<MuffinScript>());
        }
        else if(col.gameObject.layer == 23)
        {
            // DontRequireReceiver keeps an object with no Explode method from raising an error.
            col.gameObject.SendMessage("Explode", SendMessageOptions.DontRequireReceiver);
        }
        else if(col.gameObject.layer == 25)
        {
            col.gameObject.GetComponent<IceCube>().ForceBreake();
        }
        else if (col.gameObject.layer != PlayerController.GROUND_LAYER)
        {
             
            col.gameObject.SetActive(false);
        }

    }
}
