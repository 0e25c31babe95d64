using UnityEngine;

/// <summary>
/// Passes PlayerMove's state to the Animator on this object: the two bools every frame and a
/// trigger on Jump.
/// </summary>
public class PlayerAnimations : MonoBehaviour
{
    public bool isMoving;
    public bool isFlying;

    private Animator animator;

    private void Start()
    {
        animator = GetComponent<Animator>();
    }

    private void Update()
    {
        animator.SetBool("isMoving", isMoving);
        animator.SetBool("isFlying", isFlying);
    }

    public void Jump()
    {
        animator.SetTrigger("jump");
    }
}
