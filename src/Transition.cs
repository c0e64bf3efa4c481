/*
 * LoadLevel builds a persistent object holding a Canvas and an Image and starts the coroutine. The
 * coroutine splits the duration into two equal fades around the scene load, then destroys the
 * object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// A full-screen colour that fades in, switches the scene, then fades out.
public class Transition : MonoBehaviour
{
    private Image image;

    public static void LoadLevel(string scene, float duration, Color color)
    {
        GameObject go = new GameObject("Transition");
        // Without this, LoadScene would destroy the object and its coroutine before the fade-out
        // could run.
        DontDestroyOnLoad(go);
        go.AddComponent<Canvas>();
        Transition transition = go.AddComponent<Transition>();
        transition.image = go.AddComponent<Image>();
        transition.StartCoroutine(transition.run(scene, duration / 2, color));
    }

    private IEnumerator run(string scene, float half, Color color)
    {
        yield return fade(color, 0, 1, half);
        SceneManager.LoadScene(scene);
        yield return fade(color, 1, 0, half);
        Destroy(gameObject);
    }

    private IEnumerator fade(Color color, float from, float to, float time)
    {
        for (float t = 0; t < time; t += Time.deltaTime)
        {
            image.color = new Color(color.r, color.g, color.b, Mathf.Lerp(from, to, t / time));
            yield return null;
        }
        // The loop stops before t reaches time, so this line sets the exact end alpha.
        image.color = new Color(color.r, color.g, color.b, to);
    }
}
