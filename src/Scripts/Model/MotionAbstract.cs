/*
 * Base for motion states whose Update, FixedUpdate and LateUpdate hooks receive the MainController
 * and do nothing unless overridden.
 */
using UnityEngine;

public abstract class MotionAbstract 
{
    public virtual void Update(MainController main) {

    }

    public virtual void FixedUpdate(MainController main) {

    }

    public virtual void LateUpdate(MainController main) {

    }
}
