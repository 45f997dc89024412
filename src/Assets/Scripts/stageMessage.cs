/*
 * Floating score text: Start destroys it after one second, and meanwhile the coroutine raises it
 * by deltaTime/10 and fades its alpha by 1.5×deltaTime each frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

[Serializable]
public class stageMessage : MonoBehaviour
{
    public virtual void Start ()
    {
        //1秒後に消える
        Destroy(gameObject, 1);
        StartCoroutine(drawMessage());
    }
    
//message的内容逐渐上升、渐渐消失
    public virtual IEnumerator drawMessage (  )
    {
        // Never exits on its own; the scheduled Destroy ends it.
        while(true)
        {
            yield return null;
            //逐渐上升
            Vector3 position = transform.position;
            position.y = transform.position.y + Time.deltaTime / 10;
            transform.position = position;
            //逐渐消失
            Color color = guiText.material.color;
            // From alpha 1 the text is transparent after about 0.67 seconds.
            color.a = guiText.material.color.a - Time.deltaTime * 1.5f;
            guiText.material.color = color;
        }
    }
}
