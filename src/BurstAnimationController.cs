/*
 * Plays a one-shot particle burst on a UI object. circleCount copies of a circle or bar image are
 * arranged by a RadialLayout whose radius is tweened outward while each copy shrinks to nothing,
 * and then the whole object destroys itself. Brust and BrustForHighestButton start the two
 * variants, which differ in scale, timing and easing. Start must configure the layout before
 * either animation uses it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.UI.Extensions;

public class BurstAnimationController : MonoBehaviour
{
    public Image CirclePrefab;
    public Image BarPrefab;
    public Image TrianglePrefab;
    private RadialLayout radialLayout;

    /// <summary>
    /// Any value other than 1 uses the circle image.
    /// </summary>
    public int type = 0; // 0 - circle , 1 - line

    [Range(2,50)]
    public int circleCount = 15;
    public Color particleColor;
    public float fdistancefrom = 50f;
    public float fdistanceto = 190f;

    public List<Image> circles;

    void Start()
    {
        // A radius of 0 and a full 0 to 360 sweep from angle 0 spread the images evenly once the
        // radius grows.
        radialLayout = this.GetComponent<RadialLayout>();
        radialLayout.fDistance = 0;
        radialLayout.MinAngle = 0;
        radialLayout.MaxAngle = 360;
        radialLayout.StartAngle = 0;

    }

    IEnumerator Animate()
    {
        // Waiting one frame lets Start assign radialLayout when Brust is called on a freshly
        // created object.
        yield return null;
        this.circles = new List<Image>();
        radialLayout.fDistance = 0;

        Image baseImage = CirclePrefab;
        if (type == 1)
        {
            baseImage = BarPrefab;

        }

        // The colour is set on the prefab itself before copying, so every copy takes the particle
        // colour.
        baseImage.color = particleColor;

        for (int i = 0; i < circleCount; i++)
        {
            var circle = Instantiate(baseImage);
            circle.transform.localScale = new Vector2(0.75f, 0.75f);
            circle.transform.SetParent(transform, false);

            this.circles.Add(circle);
        }

        RectTransform rt = transform.GetComponent<RectTransform>();


        LeanTween.value(this.gameObject, fdistancefrom, fdistanceto, 0.85f)
            .setEaseOutCubic()
            .setOnUpdate((float val) =>
            {
                this.radialLayout.fDistance = val;
                // Rebuilding on each update moves the images with the radius immediately instead
                // of on the next layout pass.
                LayoutRebuilder.ForceRebuildLayoutImmediate (rt);

            });

        foreach (var item in circles)
        {
            // Shrinking ends at 0.75 s, before the 0.85 s radius tween, so the particles vanish
            // while still spreading.
            LeanTween.scale(item.gameObject, Vector2.zero, 0.75F)
            .setEaseInSine()
            .setOnComplete(() =>
            {
                Destroy(item.gameObject);
            });
        }
        yield return new WaitForSeconds(0.85F);
        // Destroying the object also removes any remaining child images.
        Destroy(this.gameObject);
    }

    IEnumerator AnimateForHighestButton()
    {
        yield return null;
        this.circles = new List<Image>();
        radialLayout.fDistance = 0;

        Image baseImage = CirclePrefab;
        if (type == 1)
        {
            baseImage = BarPrefab;
        }

        baseImage.color = particleColor;

        for (int i = 0; i < circleCount; i++)
        {
            var circle = Instantiate(baseImage);
            // Larger, faster particles that are not destroyed one by one; they go with the object
            // after two seconds.
            circle.transform.localScale = new Vector2(2, 2);
            circle.transform.SetParent(transform, false);

            this.circles.Add(circle);
        }

        RectTransform rt = transform.GetComponent<RectTransform>();

        LeanTween.value(this.gameObject, fdistancefrom, fdistanceto, 0.5f)
            .setEaseOutExpo()
            .setOnUpdate((float val) =>
            {
                this.radialLayout.fDistance = val;
                LayoutRebuilder.ForceRebuildLayoutImmediate (rt);

            });

        foreach (var item in circles)
        {
            LeanTween.scale(item.gameObject, Vector2.zero, 0.5F)
            .setEaseOutSine()
            .setOnComplete(() =>
            {
            });
        }
        yield return new WaitForSeconds(2F);
        Destroy(this.gameObject);
    }

    public void Brust()
    {
        StartCoroutine(Animate());
    }
    public void BrustForHighestButton()
    {
        StartCoroutine(AnimateForHighestButton());
    }
}
