using UnityEngine;

/// <summary>
/// Fades the renderers of its object and its children: FadeIn shows them and raises the material
/// alpha to 1, FadeOut lowers it to 0 and then hides them.
/// </summary>
public class ObjectFade : MonoBehaviour
{
    // Seconds for a whole fade from 0 to 1 or back.
    public float fadeTime = 1f;

    float targetAlpha = 1f;
    bool fading = false;

    /// <summary>
    /// Renderers that were hidden start from alpha 0, so they fade in rather than pop up.
    /// </summary>
    public void FadeIn()
    {
        foreach (Renderer r in this.GetComponentsInChildren<Renderer>())
        {
            if (!r.enabled)
            {
                this.SetAlpha(r, 0f);
                r.enabled = true;
            }
        }
        this.targetAlpha = 1f;
        this.fading = true;
    }

    /// <summary>
    /// The renderers are disabled once they reach alpha 0 (Menu.CloseMenu reads that).
    /// </summary>
    public void FadeOut()
    {
        this.targetAlpha = 0f;
        this.fading = true;
    }

    void Update()
    {
        if (!this.fading)
        {
            return;
        }

        bool done = true;
        foreach (Renderer r in this.GetComponentsInChildren<Renderer>())
        {
            float alpha = Mathf.MoveTowards(r.material.color.a, this.targetAlpha, Time.deltaTime / this.fadeTime);
            this.SetAlpha(r, alpha);
            if (alpha != this.targetAlpha)
            {
                done = false;
            }
        }

        if (done)
        {
            this.fading = false;
            if (this.targetAlpha == 0f)
            {
                foreach (Renderer r in this.GetComponentsInChildren<Renderer>())
                {
                    r.enabled = false;
                }
            }
        }
    }

    void SetAlpha(Renderer r, float alpha)
    {
        Color color = r.material.color;
        color.a = alpha;
        r.material.color = color;
    }
}
