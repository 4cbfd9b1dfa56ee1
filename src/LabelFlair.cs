/*
 * Pops in a set of labels one after another, each with a particle burst and a rising audio tone.
 * OnEnable collects the children of the Labels and Pivots child transforms, sorts both by name and
 * shrinks every label to near zero. ScaleLabelsIn then starts LabelsPopIn once per enable.
 * LabelsPopIn scales label i to full size and spawns the particle at pivot i, so the two lists are
 * paired by index.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Collections;


public class LabelFlair : MonoBehaviour 
{
    public GameObject labelParticle;
    public float waitForSeconds = 2f;
    public float timeBetweenLabels = 0.15f;
    List<GameObject> labels = new List<GameObject>();
    List<Transform> pivots = new List<Transform>();
    public bool labelsScaledIn;

    public float audioPitchMin = 0.8f, audioPitchMax = 1.2f;

    void OnEnable()
    {
        // The lists are built only when one of them is empty; later enables reuse them and only
        // reset the scale.
        if( labels.Count == 0 || pivots.Count == 0)
        {
            labels = new List<GameObject>();
            pivots = new List<Transform>();

            foreach(Transform child in transform.Find("Labels"))
            {
                labels.Add(child.gameObject);
            }

            foreach(Transform child in transform.Find("Pivots"))
            {
                pivots.Add(child);
            }

            // Sorting both lists by name lines up label i with pivot i, which LabelsPopIn relies
            // on.
            labels = labels.OrderBy(go => go.name).ToList();
            pivots = pivots.OrderBy (go => go.name).ToList ();
        }

        foreach(GameObject go in labels)
        {
            go.transform.localScale = Vector3.one * 0.001f;

            // Removing a leftover iTween keeps an earlier scale-in from overriding the reset
            // scale.
            if(go.GetComponent<iTween>()) Destroy (go.GetComponent<iTween>());
        }

        labelsScaledIn = false;
    }

    public void ScaleLabelsIn ()
    {
        // OnEnable clears labelsScaledIn, so the pop-in runs at most once per enable.
        if (labelsScaledIn) return;

        labelsScaledIn = true;

        StartCoroutine(LabelsPopIn());
    }

    IEnumerator LabelsPopIn()
    {
        yield return null;

        yield return new WaitForSeconds(waitForSeconds);

        for(int i = 0; i < labels.Count; i++)
        {
            iTween.ScaleTo(labels[i], Vector3.one, 0.5f);

            // Index i is used for both lists, so pivots must hold at least as many entries as
            // labels.
            Destroy(Instantiate(labelParticle, pivots[i].position, pivots[i].rotation) as GameObject, 2f);

            GetComponent<AudioSource>().Stop();
            // With 4 labels the fraction runs 0, 0.25, 0.5, 0.75, so with the defaults the pitch
            // goes 0.8, 0.9, 1.0, 1.1 and never reaches audioPitchMax.
            GetComponent<AudioSource>().pitch = Mathf.Lerp(audioPitchMin, audioPitchMax, (float)i / (float)labels.Count);
            GetComponent<AudioSource>().Play();

            yield return new WaitForSeconds(timeBetweenLabels);
        }
    }
}
