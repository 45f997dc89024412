/*
 * Handles the player's collisions. Every collision plays a sound and either stops or changes the
 * animation. While stageControl.State is 3, it moves the state to -1 and then 4, and after five
 * seconds to 6 unless a game-over state (98 or 99) was set meanwhile. Coin triggers add a coin and
 * 3000 points, show a message through Control and remove the coin.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

[Serializable]
public class stagePlayer : MonoBehaviour
{
    private GameObject control;
    public AudioClip sePig;
    public AudioClip seCoin;
    public virtual void Awake ()
    {
        control = GameObject.Find("Control");
    }

    public virtual IEnumerator OnCollisionEnter ( Collision collision  )
    {
        audio.PlayOneShot(sePig);
        //与框碰撞
        if (collision.gameObject.tag == "Field") {
            animation.Stop();
        }
        else {
            animation.CrossFade("pig01_kurukuru");
        }

        if (stageControl.State == 3) {
            // Leaving state 3 at once means only the first collision starts this sequence.
            stageControl.State = -1;
            yield return new WaitForSeconds(0.25f);
            stageControl.State = 4;
            yield return new WaitForSeconds(4.75f);
            //ゲームオーバ以外なら終了へ
            if (stageControl.State != 98 && stageControl.State != 99) {
                stageControl.State = 6;
            }
        }
    }

    //colliderにcoinのタグ付けされた物が衝突した場合
    public virtual void OnTriggerEnter ( Collider collision  )
    {
        if (collision.gameObject.tag == "Coin") {
            stageControl.Coin++;
            stageControl.Score += 3000;
            stageControl.messageStr = "+3000";
            control.gameObject.SendMessage("DrawMessage", gameObject);
            audio.PlayOneShot(seCoin);
            Destroy(collision.gameObject);
        }
    }
}
