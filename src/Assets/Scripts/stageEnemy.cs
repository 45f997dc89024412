/*
 * Runs one enemy or bomb object, choosing its behaviour by the object's tag. An enemy that leaves
 * the square from -250 to 250 on x and z, or hits the player or the field, plays an animation and
 * starts destroyWalf. destroyWalf awards points, posts a message through the Control object,
 * recounts enemies and removes the object. A bomb that hits the player or another bomb starts
 * destroyBomb, which spawns a particle, briefly enlarges its collider and sets
 * stageControl.bombFlag. Scores and counts are static fields of stageControl.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

[Serializable]
public class stageEnemy : MonoBehaviour
{
    private GameObject control;
    public GameObject walfParticle;
    public GameObject bombParticle;
    public AudioClip seWolf1;
    public AudioClip seWolf2;
    public AudioClip seBomb;
    /// <summary>
    /// Set on the first destroyWalf call so that later calls return at once and only one
    /// destruction runs.
    /// </summary>
    private bool destroyFlag;

    public virtual void Awake ()
    {
        control = GameObject.Find("Control");
    }
    
    public virtual void Update ()
    {
        if (tag == "Enemy") {
            //画面下判定
            if (transform.position.x < -250 || transform.position.x > 250 || transform.position.z < -250 || transform.position.z > 250) {
                animation.CrossFade("wolf_ottotto");
                // This check repeats every frame while the enemy is outside, so destroyWalf is
                // called many times and relies on destroyFlag.
                StartCoroutine(destroyWalf());
            }
        }
    }
    
    public virtual void OnCollisionEnter ( Collision collision  )
    {
        if (tag == "Enemy") {
            //プレイヤーと衝突した場合
            if (collision.gameObject.tag == "Player") {
                audio.PlayOneShot(seWolf1);
                // A player hit gives 500 here plus 1000 later in destroyWalf, 1500 in all.
                stageControl.Score += 500;
                stageControl.messageStr = "+500";
                // messageStr must be set before this send, since it is the text being drawn.
                control.gameObject.SendMessage("DrawMessage", gameObject);
                animation.CrossFade("wolf_yarareta");
                StartCoroutine(destroyWalf());
            }
            //框和屏幕下方的碰撞被摧毁
            if (collision.gameObject.tag == "Field") {
                animation.CrossFade("wolf_ottotto");
                StartCoroutine(destroyWalf());
            }
        }
        if (tag == "Bomb") {
            if (collision.gameObject.tag == "Player") {
                StartCoroutine(destroyBomb(0.5f));
            }
            if (collision.gameObject.tag == "Bomb") {
                StartCoroutine(destroyBomb(0.35f));
            }
        }
    }
    
    public virtual IEnumerator destroyWalf (  )
    {
        if (destroyFlag) yield break;
        destroyFlag = true;
        // Waits 3 seconds for the last enemy (count 1 or less), otherwise 1 second.
        if (stageControl.enemyCount <= 1) {
            yield return new WaitForSeconds(3);
        }
        else {
            yield return new WaitForSeconds(1);
        }
        // 播放粒子效果
        Instantiate(walfParticle, transform.position, transform.rotation);
        stageControl.Score += 1000;
        stageControl.messageStr = "+1000";
        control.gameObject.SendMessage("DrawMessage", gameObject);
        // Destroy takes effect at the end of the frame, so this object is still found and is
        // subtracted; with 3 tagged enemies the count becomes 2.
        stageControl.enemyCount = GameObject.FindGameObjectsWithTag("Enemy").Length - 1;
        Destroy(gameObject);
        AudioSource.PlayClipAtPoint(seWolf2, transform.position);
    }
    
    public virtual IEnumerator destroyBomb ( float countdownTime  )
    {
        yield return new WaitForSeconds(countdownTime);
        // 播放粒子效果
        Instantiate(bombParticle, transform.position, transform.rotation);
        BoxCollider boxCollider = GetComponent(typeof(BoxCollider)) as BoxCollider;
        // Growing the collider to 5×5×5 for 0.1 seconds lets objects within that reach collide
        // with the blast.
        boxCollider.size = new Vector3(5, 5, 5);
        yield return new WaitForSeconds(0.1f);
        stageControl.bombFlag = true;
        Destroy(gameObject);
        AudioSource.PlayClipAtPoint(seBomb, transform.position);
    }
}
