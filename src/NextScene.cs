/*
 * Starts a fade-out animation, then loads build index 1 one second later through Invoke.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class NextScene : MonoBehaviour
{
    public Animator animator;

    public void ChangeScene()
    {
        animator.SetTrigger("FadeOut");
        Invoke("LoadNextScene", 1);
    }

    public void LoadNextScene()
    {
        SceneManager.LoadScene(1);
    }
}
