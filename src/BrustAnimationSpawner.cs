/*
 * A GUI button starts a coroutine that spawns seven black burst effects under this transform, 0.35
 * seconds apart, each with a random circle count and distance range before it fires.
 */
using System.Collections;
using UnityEngine;

public class BrustAnimationSpawner : MonoBehaviour
{
    public GameObject prefab;

    private IEnumerator LevelUpAnimation()
    {
        yield return null;
        for (int i = 0; i < 7; i++)
        {
            GameObject cloneObj = Instantiate(prefab);
            // Passing false keeps the prefab's local layout relative to this parent.
            cloneObj.transform.SetParent(transform, false);
            BurstAnimationController clonBurstAnimationController = cloneObj.GetComponent<BurstAnimationController>();

            clonBurstAnimationController.particleColor = UnityEngine.Color.black;
            clonBurstAnimationController.type = 0;
            // The integer Range excludes its maximum, so this gives 12 to 24.
            clonBurstAnimationController.circleCount = UnityEngine.Random.Range(12, 25);
            float randomStartPoint = Random.Range(60f, 120f);
            clonBurstAnimationController.fdistancefrom = randomStartPoint;
            // The end distance is 30 to 50 beyond the start, so a start of 80 ends between 110 and
            // 130.
            clonBurstAnimationController.fdistanceto = randomStartPoint + Random.Range(30f, 50f);
            clonBurstAnimationController.Brust();
            yield return new WaitForSeconds(0.35f);
        }

    }

    private void OnGUI()
    {
        // Each click starts a new coroutine, so sequences can overlap.
        if (GUILayout.Button("Tutorial me"))
        {
            StartCoroutine(LevelUpAnimation());
        }
    }
}
