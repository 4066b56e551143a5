/*
 * Puts the Animator on this GameObject back to a neutral state by zeroing its int and bool
 * parameters.
 */
using UnityEngine;

public class MC_AvatarReset : MonoBehaviour {
        
    private void Awake() {
    }

    private void Update() {
    }

    public void Reset() {
        Animator animator = GetComponent< Animator >();
        if( null == animator ) {
            return;
        }

        for( int i = 0; i < animator.parameters.Length; i++ ) {
            switch( animator.parameters[ i ].type ) {
            case AnimatorControllerParameterType.Int:
                animator.SetInteger( animator.parameters[ i ].name, 0 );
                break;
            case AnimatorControllerParameterType.Bool:
                animator.SetBool( animator.parameters[ i ].name, false );
                break;
            // Float and trigger parameters keep their current values.
            default:
                break;
            }
        }

        // A zero-time evaluation applies the new values now, without advancing any animation.
        animator.Update( 0.0f );
    }
}
