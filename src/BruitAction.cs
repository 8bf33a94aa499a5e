/*
 * When the player enters the square, waits 0.2 seconds, makes the lure manager bark a dog at the
 * parent square, then ends the player's action.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class BruitAction : SquareElement
{

    public BruitAction() : base()
    {

    }



    public override void DoActionEnter()
    {
        StartCoroutine(BarkAfterDelay());
    }

    public IEnumerator BarkAfterDelay()
    {
        yield return new WaitForSeconds(0.2f);

        LureManager.Instance.DogBark(parentSquare);

        Player.Instance.EndAction();
    }
}
