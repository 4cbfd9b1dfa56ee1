/*
 * Runs an animal quiz whose questions are grouped by category. It shows one question at a time on
 * cached UI widgets and records which questions were answered correctly. Awake copies the
 * inspector references into static fields and loads earlier correct answers from a binary file.
 * After that, the static SetQuestion, SelectGoodAnswer, SelectBadAnswer and IsUnlocked can be
 * called from other scripts. SetQuestion makes a question active and shuffles its answers onto the
 * slots; SelectGoodAnswer then keeps that question in memory and appends it to the file, which
 * Awake reads back on the next run. Update polls the static showAWinner flag to fade out the win
 * panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class DTQuestions : MonoBehaviour
{
    /// <summary>
    /// Answer slots filled a) to d) by SetQuestion, which writes to indices 0 to 3, so at least
    /// four are needed.
    /// </summary>
    public DTAnswer[] answers;
    public GameObject hintPanel;
    public UILabel hintLabel;
    public UILabel questionLabel;
    public UIPanel winPanel;

    /// <summary>
    /// Static copies of the inspector fields, set in Awake. The static methods below read only
    /// these copies, so calling them before any instance has awoken reaches unset fields.
    /// </summary>
    static DTAnswer[] _answers;
    static GameObject _hintPanel;
    static UILabel _questionLabel;
    static UILabel _hintPanelLabel;
    /// <summary>
    /// The first child of this object, holding the question UI; hidden in Awake and after a correct
    /// answer, and shown again by SetQuestion.
    /// </summary>
    static GameObject content;
    
    /// <summary>
    /// File of answered questions. Each record is an Int32 count of category characters, those
    /// characters, then the Int32 index of the question within that category.
    /// </summary>
    public static string SAVED_QUESTIONS_PATH { get { return Application.persistentDataPath + "/saved.q"; } }


    /// <summary>
    /// Correctly answered questions, held as references to the QA objects in questions, so Contains
    /// matches by identity. Being static, it keeps its entries across instances; Awake creates it
    /// only while it is still null.
    /// </summary>
    public static List<QA> answeredQuestions;

    /// <summary>
    /// The question SetQuestion last made active. SelectGoodAnswer writes activeCategory and
    /// activeIndex to the file and then clears activeQuestion.
    /// </summary>
    static QA activeQuestion = null;
    static string activeCategory;
    static int activeIndex;

    /// <summary>
    /// Set true to display the win panel
    /// </summary>
    public static bool showAWinner = false;

    /// <summary>
    /// Question bank per category. In each QA the first answer is the correct one, because
    /// SetQuestion marks the slot that receives answers[0] as good. Every entry holds four answers,
    /// with string.Empty in the unused slots of true/false questions, and setOrder keeps those
    /// answers in the listed order. The text shown on screen comes from LanguageDictionary keys, so
    /// these strings only decide correctness and which slots are blank.
    /// </summary>
    static Dictionary<string, QA[]> questions = new Dictionary<string, QA[]>()
    {
        { "Zebra", new QA[]
            {
                new QA() { question = "How do the stripes of a zebra help protect it against its primary predator the lion?", hint = "The stripes help the zebra due to the lions eyesight.", answers = new string[] { "Lions are colorblind and so the stripes are a natural camouflage helping the zebra blend in with the tall grass. ", "The stripes of the zebra make the animal more aerodynamic. ", "The white and black stripes blur together making the animal appear much faster.", "Lions will sometimes avoid zebras because the stripes can cause confusion and nausea. " } },
                new QA() { question = "Zebras can recognize each other by their stripes. What are the chances of a zebra finding another zebra with the same stripes?", hint = "The stripes of a zebra are 100% unique. ", answers = new string[] { "Zero, zebra stripes are like fingerprints. They are unique and no two are alike.", "1 in 1,000", "Very likely since female zebras share certain characteristics of their stripes with their mothers. While males share their stripes with their fathers. ", "1 in 1,000,000" } },
                new QA() { question = "Zebra are social animals and often travel together in large groups. A group of zebras is called?", hint = "When Rhinos are seen together they are known as a crash.  ", answers = new string[] { "Zeal", "Pride", "Crash", "Pod" } }
            }
        },
        { "Hippopotamus", new QA[]
            {
                new QA() { question = "Which of the following animals is a close relative to the hippo?", hint = "The name hippopotamus comes from the Greek word meaning \"water or river horse\" but the hippo is not related to the horse or any other land mammal.", answers = new string[] { "Whale", "Rhinoceros", "Elephant", "Horse" } },
                new QA() { question = "How long can a hippo hold its breath underwater?", hint = "Hippos do sleep underwater but they rise to the surface without waking up. A hippo can't hold its breath longer than 30 mins.", answers = new string[] { "3 - 6 minutes", "45 - 60 minutes", "1.5 - 2 hours", "Hippos can breath underwater this is how they sleep underwater." } },
                new QA() { question = "Hippos ooze a thick, red goo called \"blood sweat\" out of their pores. What is the purpose of this red ooze?", hint = "Hippos have extremely sensitive skin; the blood sweat acts as protection as well as a natural antibiotic to fight infections from wounds received while fighting. ", answers = new string[] { "Hippos have sensitive skin and the goo works as sunscreen.", "The red ooze is a pheromone used to attract mates", "The red goo acts as a warning because it only appears when the hippo is angry. ", "The red goo acts as a deterrent against predators like piranhas and crocs. " } }
            }
        },
        { "Crocodile", new QA[]
            {
                new QA() { question = "Which species of crocodile is the largest?", hint = "The largest crocodile makes its home in the ocean near SE Asia and Northern Australia. These crocodiles can reach up to 4,000 lbs!", answers = new string[] { "Saltwater Crocodile", "Nile Crocodile ", "American Crocodile", "Australian Freshwater Crocodile" } },
                new QA() { question = "Why are crocodiles often seen on land basking in the sun with their mouths open?", hint = "Crocodiles are cold blooded so its important that they use the sun to stay warm", answers = new string[] { "It helps regulate their body temperature", "They use their mouth like a bear trap waiting for prey like birds and rodents to get close. ", "Alpha male letting others know that this is his home", "Crocodiles do this as a method of courtship in order to find a mate" } },
                new QA() { question = "How strong is the bite force of a crocodile?", hint = "The average human has a bite force of 200 psi and a lion's is around 1,000. ", answers = new string[] { "3,700 psi", "200 psi", "1,000 psi", "8,000 psi" } }
            }
        },
        { "Rhinoceros", new QA[]
            {
                new QA() { question = "The horn of a rhino is made out of keratin the same material found in?", hint = "Keratin is a structure of proteins that can be found in human skin and nails.", answers = new string[] { "Human Hair ", "Sea Shells", "Rhinestones", "Salt " } },
                new QA() { question = "Why do rhinos love taking mud baths?", hint = "Rhinos may look tough but their skin is extremely sensitive.", answers = new string[] { "Protection from insects and sunburns", "A deterrent against predators", "To soothe their aching muscles ", "To establish dominance by making them appear larger" } },
                new QA() { question = "True or False: Rhinos have a keen sense of smell that they can use to find each other by following the scent they leave behind on the surrounding landscape?", hint = "Rhinos have an extremely keen sense of smell", answers = new string[] { "True", "False", string.Empty, string.Empty }, setOrder = true }
            }
        },
        { "Tiger", new QA[]
            {
                new QA() { question = "Which of these is NOT a real species of tiger?", hint = "Tigers are found throughout Asia and are not indigenous to Africa.", answers = new string[] { "Somalian Tiger", "Sumatran Tiger", "Bengal Tiger", "South China Tiger" } },
                new QA() { question = "True or False: White tigers are rare because they are an endangered species and there are barely any left.", hint = "White tigers carry a rare gene that is found in only 1 in 10,000.", answers = new string[] { "False ", "True ", string.Empty, string.Empty }, setOrder = true },
                new QA() { question = "Why do half of all tiger cubs not survive past the age of 2?", hint = "There are a number of reasons why they don't survive but it is due to being all alone. ", answers = new string[] { "Once a cub turns two its mother leaves it to fend for itself", "Tigers are born with a genetic mutation in their immune system ", "Loss of environment due to people", "Predators like leopards or wild dogs" } }
            }
        },
        { "Elephant", new QA[]
            {
                new QA() { question = "What do African elephants use their massive tusks for?", hint = "The tusks have multiple uses.", answers = new string[] { "All of the These", "Foraging", "Digging", "Protection" }, setOrder = true },
                new QA() { question = "What part of the elephant gives it the sense of touch?", hint = "It uses this part of its body as the ultimate multi-tool. Used to eat, drink, breath, and lift objects. It can tell an elephant the size, shape, and temperature of any object just by touching it.", answers = new string[] { "Trunk", "Feet", "Small hairs located on its ears", "Tusks" } },
                new QA() { question = "An elephant's trunk has no bones but is very strong due to all of its muscles. How many muscles are in an elephant's trunk?", hint = "The trunk of an elephant is made up of over 90,000 muscles", answers = new string[] { "100,000", "74", "550", "1688" } }
            }
        },
        { "Gazelle", new QA[]
            {
                new QA() { question = "What does the term \"stotting\" mean?", hint = "Stotting acts as a boast or taunt of the gazelles actual fitness and most cheetahs will call off a hunt when a gazelle starts stotting", answers = new string[] { "A type of gait that involves jumping", "A large grazing herd cleared an area of vegetation", "An act performed by male gazelles trying to attract a mate", "A baby gazelle trying to stand up within the first few hours of life" } },
                new QA() { question = "Around how may different species of gazelle are there?", hint = "There are under 20 different species of gazelle", answers = new string[] { "13", "7", "26", "34" } },
                new QA() { question = "We all know gazelles are light-footed and very fast how fast can the Thomson's gazelle run?", hint = "The Thomson's gazelle can run faster than 35 mph (56 km/h)", answers = new string[] { "40 mph (64 km/h)", "20 mph (32 km/h)", "30 mph (48 km/h)", "50 mph (80 km/h)" } }
            }
        },
        { "Jaguar", new QA[]
            {
                new QA() { question = "True or False: Just like most big cats, the jaguar will avoid the water at all costs. ", hint = "Jaguars are excellent swimmers and the river provides additional forms of prey such as fish, turtles, and caimans.", answers = new string[] { "False", "True", string.Empty, string.Empty }, setOrder = true },
                new QA() { question = "The jaguar has a very unique method of killing its prey, which is?", hint = "The jaguar's extremely powerful jaw muscles allow it to bite through even the hardest portions of its prey.", answers = new string[] { "Delivers a fatal blow straight to the brain by using its canines to bite through the skull.", "Suffocates prey using its extremely strong paws", "It will pounce from the trees and use its paws and legs muscles to snap the prey's neck", "Using its powerful jaw it will clasp onto the prey's throat and apply pressure until the prey suffocates" } },
                new QA() { question = "True or False: The Black Panther is a close relative of the Jaguar", hint = "The 'black panther' are jaguars with a black on black coloration. The term 'black panther' is not accurate since the word panther can be used to describe leopards, jaguars, or mountain lions.", answers = new string[] { "False", "True", string.Empty, string.Empty }, setOrder = true }
            }
        },
        { "Panda", new QA[]
            {
                new QA() { question = "Before scientists knew that Pandas were bears we believed they were possible relatives of what animal?", hint = "Pandas have black areas over their eyes just like this animal.", answers = new string[] { "Raccoon", "Kangaroo", "Wolverine", "Marmot" } },
                new QA() { question = "Pandas spend 12 hours a day eating which favorite food?", hint = "Since the Panda is almost constantly eating it helps that its favorite food is one of the fast growing plants in the world!", answers = new string[] { "Bamboo", "Eucalyptus", "Various Fruits and Berries like Goji Berries, Lychee, Pitaya, Kiwi, and Kabosu. ", "Mushrooms: Since China is one of the world's largest sources with over 900 species of edible mushrooms." } },
                new QA() { question = "When a Panda is born it is about the size of what object?", hint = "When baby Pandas are born they are larger than a quarter but smaller than a ruler.", answers = new string[] { "Stick of butter", "A Quarter ", "A 12\" Ruler", "Gallon of Milk Container" } }
            }
        },
        { "Lion", new QA[]
            {
                new QA() { question = "A lion's powerful roar can be heard from?", hint = "The roar of a lion can be heard from a great distance but under 10 miles (16 km) away", answers = new string[] { "5 miles (8 km)", "12 miles (19 km)", "15 miles (24 km)", "20 miles (32 km)" } },
                new QA() { question = "In a pride, the lionesses do most of the hunting what is the male lions purpose?", hint = "Male lions are known for their aggression when any dangers are directed at the pride.", answers = new string[] { "A Protector, the males will fight to the death to protect their pride.", "A Teacher, the males teach the cubs everything they need to know about being a lion.", "A Recruiter, the males are constantly looking for more lions to join their pride since there is safety in numbers.", "Night Shift Hunter, the lionesses do most of the hunting during the day but the males will do the hunting at night." } },
                new QA() { question = "How can you tell the difference between a male and female lion?", hint = "Males are easily recognized due to the long, thick hair that grows around the lion's head", answers = new string[] { "Lion's mane", "Length of tails", "Color of fur", "Lion's whiskers" } }
            }
        },
        { "Giraffe", new QA[]
            {
                new QA() { question = "What does the term \"necking\" mean?", hint = "Necking refers to two males that deliver blows by swinging their necks at each other.", answers = new string[] { "A fighting technique used by males to establish dominance.", "An act of affection performed during mating rituals.", "It refers to the act of a mother giraffe grooming her young. ", "A giraffe stretches its neck to reach the freshest leaves on a tree." } },
                new QA() { question = "What is a giraffe's main defense against predators?", hint = "The giraffe has been known to have the ability of killing a lion by kicking it with its powerful legs. ", answers = new string[] { "Their legs", "The Neck", "Their Horns", "Their Teeth" } },
                new QA() { question = "Giraffes are known as quiet animals but they have a unique form of communication using?", hint = "Using their high vantage point they can communicate at great distances silently by using various stares.", answers = new string[] { "Eyesight", "Flute-like moan", "Stomping their feet", "Swinging their necks" } }
            }
        }
    };

    void Awake()
    {
        // The list is static, so a later Awake in the same session keeps the entries already there
        // and adds the file's records after them.
        if (answeredQuestions == null) answeredQuestions = new List<QA>();

        // Assumes the question UI is the first child of this transform; a missing child makes
        // GetChild throw.
        content = transform.GetChild(0).gameObject;
        content.SetActive(false);

        // The win panel stays invisible until TweenWinner raises it.
        winPanel.alpha = 0f;

        //Cache variables
        _answers = answers;
        _hintPanel = hintPanel;
        _questionLabel = questionLabel;
        _hintPanelLabel = hintLabel;

        //Load data file from disk
        FileStream stream = File.Open(SAVED_QUESTIONS_PATH, FileMode.OpenOrCreate);
        // OpenOrCreate makes an empty file on first run, so the read loop simply does not execute.
        BinaryReader reader = new BinaryReader(stream);
        // Reads records until the end of the file. A truncated final record makes ReadInt32 throw,
        // so Awake stops partway, and the file is still closed; a record of an unknown category or
        // index is skipped.
        try
        {
            while (stream.Position < stream.Length)
            {
                //Try to find question
                var categoryLength = reader.ReadInt32();
                // ReadChars counts characters, not bytes, which matches the character count
                // SelectGoodAnswer writes before the chars.
                var category = new string(reader.ReadChars(categoryLength));
                var index = reader.ReadInt32();

                if (!questions.ContainsKey(category) || index < 0 || index >= questions[category].Length) continue;
                var question = questions[category][index];
                // For example, a record of "Tiger" and 1 adds the white tiger true/false question.
                answeredQuestions.Add(question);
            }
        }
        finally
        {
            reader.Close();
            stream.Close();
        }
    }

    void Update()
    {
        // Other code sets the flag; clearing it before starting the coroutine means each set
        // starts exactly one fade.
        if (showAWinner)
        {
            showAWinner = false;
            StartCoroutine(TweenWinner());
        }
    }

    IEnumerator TweenWinner()
    {
        winPanel.alpha = 1f;

        // Real time since startup is used, so the three-second fade is unaffected by
        // Time.timeScale.
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - start < 3f)
        {
            float rat = (Time.realtimeSinceStartup - start) / 3f;
            // Cubic ease-out of the alpha. At 1.5 s, rat is 0.5 and alpha is 0.875; at 2.7 s, rat
            // is 0.9 and alpha is about 0.271. The panel therefore stays nearly opaque at first
            // and vanishes late.
            winPanel.alpha = 1f - (rat * rat * rat);

            yield return null;
        }
        // The loop ends before rat reaches 1, so the panel is set fully transparent here.
        winPanel.alpha = 0f;
    }

    public static void SelectBadAnswer()
    {
        // Shows the hint panel, whose label SetQuestion already filled for the active question;
        // the question stays open for another try.
        _hintPanel.SetActive(true);
    }

    /// <summary>
    /// Adds the question to the list in memory and appends its record to the file.
    /// </summary>
    public static void SelectGoodAnswer()
    {
        // Hides the question UI before the answer is recorded.
        content.SetActive(false);
        // Only an active question is written to the file; with none, nothing is appended.
        if (activeQuestion != null)
        {
            // Append mode creates the file if it is missing, and the record layout is the one
            // Awake reads.
            FileStream stream = File.Open(SAVED_QUESTIONS_PATH, FileMode.Append);
            BinaryWriter writer = new BinaryWriter(stream);
            var categoryChars = activeCategory.ToCharArray();
            // Writes the count of characters, not bytes, to match ReadChars. For example, "Zebra"
            // at index 2 is written as Int32 5, five characters, then Int32 2.
            writer.Write(categoryChars.Length);
            writer.Write(categoryChars);
            writer.Write(activeIndex);
            writer.Flush();
            writer.Close();
            stream.Close();
        }
        answeredQuestions.Add(activeQuestion);
        activeQuestion = null;
    }

    /// <summary>
    /// True when the question at this category and index is in answeredQuestions.
    /// </summary>
    public static bool IsUnlocked(string category, int index)
    {
        QA question = null;

        // Only IndexOutOfRangeException is caught. A category missing from the dictionary makes
        // the indexer throw KeyNotFoundException to the caller.
        try
        {
            question = questions[category][index];
        }
        catch(IndexOutOfRangeException)
        {

        }

        // After an out-of-range index, question stays null and Contains looks for a null entry.
        return answeredQuestions.Contains(question);
    }

    /// <summary>
    /// Sets the question prompt and answers from input catagory along with an index
    /// </summary>
    public static void SetQuestion(string category, int index)
    {
        // An unknown category or an index that is too large only logs and returns, leaving the
        // previous active question and the UI untouched.
        if (!questions.ContainsKey(category))
        {
            Debug.Log(string.Format("Question Category '{0}' not found.", category));
            return;
        }

        QA[] qCategory = questions[category];
        // Only the upper bound is checked, so callers must pass a non-negative index.
        if (qCategory.Length <= index)
        {
            Debug.Log(string.Format("Question Category '{0}' index of {1} not found (has {2})", category, index, qCategory.Length));
            return;
        }

        QA newQ = qCategory[index];
        // The active fields are set before the answered check. For an already answered question,
        // activeQuestion is cleared but activeCategory and activeIndex keep the new values, and
        // the UI is not shown.
        activeQuestion = newQ;
        activeCategory = category;
        activeIndex = index;

        if (answeredQuestions.Contains(newQ))
        {
            Debug.Log(string.Format("Already answered question {0}:{1}", category, index));
            activeQuestion = null;
            return;
        }

        // Localization keys are built from the category and index. For "Zebra" and 2, the hint key
        // is "Zebra_Q2H" and the question key is "Zebra_Q2".
        _hintPanelLabel.text = LanguageDictionary.GetText(category + "_Q" + index + "H");

        content.SetActive(true);
        _questionLabel.text = LanguageDictionary.GetText(category + "_Q" + index);

        string goodAnswer = newQ.answers[0];
        List<string> badAnswers = new List<string>();
        for(int i = 1; i < newQ.answers.Length; ++i)
        {
            badAnswers.Add(newQ.answers[i]);
        }

        // Holds the source answer indices already placed in slots.
        List<int> picked = new List<int>();
     
        // Fills slots 0 to 3 with distinct source indices. A random n that was already picked
        // makes i-- and continue retry the same slot, so the slots end up holding a permutation of
        // 0 to 3. For example, draws of 2, 0, 2, 3, 1 give slots 2, 0, 3, 1, with the second 2
        // retried.
        for(int i = 0; i < 4; ++i)
        {
            int n = UnityEngine.Random.Range(0, 4);
            // With setOrder, n equals i, so the order is the identity. "True", "False" stay in a)
            // and b), and the two empty answers leave c) and d) blank.
            if (newQ.setOrder)
            {
                //Simply implies a predetermied completetion
                n = i;
            }
            if(picked.Contains(n)) { i--; continue; }

            picked.Add(n);

            // The slot that receives source answer 0 is the correct one.
            _answers[i].isGood = n == 0;

            // Slots are reused between questions, so done is reset first and only switched on
            // again for an empty answer.
            _answers[i].done.SetActive(false);
            //Check if empty
            if(newQ.answers[n] == string.Empty)
            {
                _answers[i].label.text = string.Empty;
                _answers[i].done.SetActive(true);
            }
            else
            {
                //Add letter to answer
                switch (i)
                {
                    case 0: _answers[i].label.text = "a) "; break;
                    case 1: _answers[i].label.text = "b) "; break;
                    case 2: _answers[i].label.text = "c) "; break;
                    case 3: _answers[i].label.text = "d) "; break;
                }
                // n is the source index, so the shown text follows the shuffle. For example,
                // source answer 0 of "Zebra" question 2 uses the key "Zebra_Q2_A0".
                _answers[i].label.text += LanguageDictionary.GetText(category + "_Q" + index + "_A" + n);
            }
            
        }
    }
}
