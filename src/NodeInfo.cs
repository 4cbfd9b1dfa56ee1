using UnityEngine;
using System.Collections.Generic;
using System.IO;

[System.Serializable]
public class NodeInfo {

    /// <summary>
    /// The string names are the real keys; intCat and intSub are indexes used only to recover a
    /// name that is no longer in the data.
    /// </summary>
    public string category = "none";
    public string subCategory = "none";

    private string mCat = string.Empty;
    private string mSub = string.Empty;
    private string mDefi = string.Empty;

    public int intCat = 0;
    public int intSub = 0;

    public bool hasSkeleton = false;

    public static Dictionary<string, Dictionary<string, string>> nodes;

    public static void PopulateDictionary()
    {
        // Loaded through WWW so the same code can read StreamingAssets on platforms where it sits
        // inside an archive.
        string filePath = Path.Combine(Application.streamingAssetsPath, "data.csv");
        WWW www = new WWW(filePath);
        float startTime = Time.realtimeSinceStartup;

        // Busy-waits on the main thread, and gives up as on an error after 5 s.
        while (!www.isDone)
        {
            if (www.error != null)
            {
                Debug.LogError("wwwerror\n\n" + www.error + "\n\n" + filePath);
                return;
            }
            if (Time.realtimeSinceStartup - startTime > 5)
            {
                Debug.Log("timed out");
                return;
            }
        }
        StringReader reader = new StringReader(www.text);
        string line = string.Empty;
        string currentCat = string.Empty;
        nodes = new Dictionary<string, Dictionary<string, string>>();
        while ((line = reader.ReadLine()) != null)
        {


            // Data comes in order, so we can do it like this
            string[] wholeSplit = line.Split('=');

            // Lines with an empty category before any category has been seen are skipped.
            if (currentCat == string.Empty && wholeSplit[0] == string.Empty)
            {

            }
            else
            {
                if (wholeSplit[0] != string.Empty && wholeSplit[0] != string.Empty)
                {
                    currentCat = wholeSplit[0];
                    if (!nodes.ContainsKey(currentCat))
                    {
                        nodes.Add(currentCat, new Dictionary<string, string>());
                    }
                }
                // For a duplicate subcategory, the first definition is kept; a line without all
                // three fields (a blank one too) adds none.
                if(wholeSplit.Length > 2 && wholeSplit[1] != string.Empty && !nodes[currentCat].ContainsKey(wholeSplit[1]))
                {
                    nodes[currentCat].Add(wholeSplit[1], wholeSplit[2]);
                    
                }
            }

            // Add it to the dictionary
        }

        ready = true;
    }

    public static bool ready = false;

    /// <summary>
    /// Caches by name pair so the dictionary is looked up only when the category or subcategory
    /// changes.
    /// </summary>
    public string definition
    {
        get
        {
            if (!ready)
            {
                PopulateDictionary();
            }

            // This is what happens every frame
            if (category == mCat && subCategory == mSub)
            {
                return mDefi;
            }

            // This runs once during change
            SetDefinition();
            return mDefi;
            
            
        }
    }

    /// <summary>
    /// Maps the stored indexes onto the current key order, with index 0 reserved for "none". For
    /// example, intCat 2 picks the second category in the file.
    /// </summary>
    void RepairCategories()
    {
        bool categoryIsCorrect = false;
        bool subCategoryIsCorrect = false;

        string defaultStringValue;

        if (!nodes.ContainsKey(category))
        {
            // Default empty node
            if (intCat == 0)
            {
                Debug.LogWarning("cat set to int0");
                // Resets the whole node to empty, since there is no index to recover from.
                mCat = category = mSub = subCategory = defaultStringValue = "none";
                mDefi = string.Empty;
                return;
            }

            List<string> index = new List<string>();
            foreach (string s in nodes.Keys)
            {
                index.Add(s);
            }
            index.Insert(0, "none");
            // Clamping keeps an out-of-range index on the last key, so it cannot throw.
            intCat = Mathf.Clamp(intCat, 0, index.Count - 1);
            category = index[intCat];

            // We may have done a good job
            if(!nodes.ContainsKey(category))
            {
                Debug.LogError("missing category: " + category);
                mDefi = string.Empty;
                return;
            }

            categoryIsCorrect = true;
            Debug.LogWarning("category changed: '" + mCat + "' to '" + category + "'");
        }
        else
        {
            categoryIsCorrect = true;
        }

        // Only do this if we're confident in the category
        if (!categoryIsCorrect)
        {
            return;
        }

        if (!nodes[category].ContainsKey(subCategory))
        {
            // Default empty node
            if (intSub == 0)
            {
                Debug.LogWarning("subCat set to int0");
                mSub = subCategory = defaultStringValue = "none";
                mDefi = string.Empty;
            }

            List<string> index = new List<string>();
            foreach (string s in nodes[category].Keys)
            {
                index.Add(s);
            }
            index.Insert(0, "none");
            intSub = Mathf.Clamp(intSub, 0, index.Count - 1);
            subCategory = index[intSub];

            // We may have done a good job
            if (!nodes[category].ContainsKey(subCategory))
            {
                Debug.LogError("Misisng subcategory: " + category + " > " + subCategory);
                mDefi = string.Empty;
                return;
            }

            subCategoryIsCorrect = true;
            Debug.LogWarning("subcategory changed: '" + mCat + " > " + mSub + "' to '" + category + " > " + subCategory + "'");
        }
        else
        {
            subCategoryIsCorrect = true;
        }

        if(categoryIsCorrect && subCategoryIsCorrect)
        {
            mCat = category;
            mSub = subCategory;
            Debug.LogWarning("Definiton repaired successfully for " + category + " > " + subCategory);
            mDefi = nodes[mCat][mSub];
            
        }

    }

    void SetDefinition()
    {
        // We'll never land here if the sits haven't changed (See: definition)

        // Let's set the overall values
        mCat = category;
        mSub = subCategory;

        // The user just selected a category
        if (mCat != "none" && mSub != "none")
        {
            try
            {
                // A missing key throws KeyNotFoundException, which leads into the repair step.
                mDefi = nodes[mCat][mSub];
            }
            catch (System.Exception e)
            {
                // Something bad is going on
                Debug.LogWarning("couldn't find old defintion.\n" + e.Message);
                RepairCategories();
            }
        }
        else // Our hierarcy resets to an empty node
        {
            mDefi = string.Empty;
        }
    }
}
