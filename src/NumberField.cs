/*
 * Shows one digit by swapping thisImage's sprite among the assigned digit, blank and plus sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class NumberField : MonoBehaviour
{
    public Image thisImage;
    public Sprite nbBlank;
    public Sprite nb0;
    public Sprite nb1;
    public Sprite nb2;
    public Sprite nb3;
    public Sprite nb4;
    public Sprite nb5;
    public Sprite nb6;
    public Sprite nb7;
    public Sprite nb8;
    public Sprite nb9;
    public Sprite nbPlus;

    public Sprite[] numbers;

    void Awake()
    {
        // Built in Awake so SetNumber works from other objects' Start. Index n holds the sprite
        // for digit n, so SetNumber accepts only 0–9.
        numbers = new Sprite[] { nb0, nb1, nb2, nb3, nb4, nb5, nb6, nb7, nb8, nb9 };
        SetBlank();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetNumber(int newNb)
    {
        thisImage.sprite = numbers[newNb];
    }

    public void SetBlank()
    {
        thisImage.sprite = nbBlank;
    }

    void SetPluss()
    {
        thisImage.sprite = nbPlus;
    }
}
