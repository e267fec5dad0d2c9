using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds quest buttons, images and texts but assigns them no behaviour yet.
/// </summary>
public class QuestRenderer : MonoBehaviour
{
    [Serializable]
    public class QuestDataproperty
    {
        public Sprite sprite; 
        public string description; 
    }

    public Button GetQuest1;
    public Button GetQuest2; 
    public Button GetQuest3;
    public Button Complete; 
    public Button Exit; 
    public Image questImg1;
    public Image questImg2;
    public Image questImg3;
    public Text descriptionTxt1;
    public Text descriptionTxt2; 
    public Text descriptionTxt3;
    private int currentPage;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
