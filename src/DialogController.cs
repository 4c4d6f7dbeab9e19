/*
 * Runs a turn-based exchange between two dialog controllers. The responder picks a starting node
 * by index and hands each node to the initiator. The initiator shows the node, waits until an
 * answer index is picked, and returns the chosen answer node, which becomes the next node to send.
 * Each side waits by checking its own field once per frame. The exchange stops at a node marked as
 * a dialog end. Trees are loaded for the character type in Start, so a conversation started before
 * then finds no starts and exits at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class DialogController : MonoBehaviour
{
    public const int NO_CONVERSATION = -1;


    [SerializeField]
    private bool isAi;

    [SerializeField]
    private CharactersType charType;

    private DialogNode[] possibleDialogStarts;
    private DialogNode responce;
    private int pickedConversation;

    public DialogController()
    {
    }

    // Use this for initialization
    void Start()
    {
        responce = null;
        pickedConversation = NO_CONVERSATION;
        LoadConversationsTree();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void StartConversation(DialogController initiator, int conversationId)
    {
        StartCoroutine(StartConversationCoroutine(initiator, conversationId));
    }

    public DialogNode[] GetConversationStarts()
    {
        // An empty array is reported as null, so callers need only one check.
        if (possibleDialogStarts == null || possibleDialogStarts.Length == 0)
        {
            return null;
        }
        return possibleDialogStarts;
    }

    public DialogNode GetConversationStartByKey(string key)
    {
        if (possibleDialogStarts == null || possibleDialogStarts.Length == 0)
        {
            return null;
        }
        foreach (var node in possibleDialogStarts)
        {
            if (node.DialogKey.Equals(key))
            {
                return node;
            }
        }
        return null;
    }


    private IEnumerator StartConversationCoroutine(DialogController initiator, int conversationId)
    {
        if (possibleDialogStarts == null || possibleDialogStarts.Length == 0)
        {
            yield break;
        }
        // An id past the end falls back to the first start; for example, id 5 with 3 starts uses
        // index 0.
        if (conversationId >= possibleDialogStarts.Length)
        {
            conversationId = 0;
        }
        DialogNode conversationEntry = possibleDialogStarts[conversationId];
        while (!conversationEntry.IsDialogEnd)
        {
            // The initiator's coroutine is hosted by this component. The loop then waits until
            // ReceiveResponse fills responce.
            StartCoroutine(initiator.SendResponseToInitiator(this, conversationEntry));
            yield return StartCoroutine(WaitForInitiatorResponse());
            conversationEntry = responce;
            // Clearing responce makes the next wait block until a new answer arrives.
            responce = null;
        }
    }

    private IEnumerator WaitForInitiatorResponse()
    {
        while (responce == null)
        {
            yield return GlobalActions._waitForEndOfFrame;
        }
    }

    private IEnumerator WaitWhilePickingConversation()
    {
        while (pickedConversation == NO_CONVERSATION)
        {
            yield return GlobalActions._waitForEndOfFrame;
        }
    }

    private void ReceiveResponse(DialogNode responce)
    {
        this.responce = responce;
    }

    private IEnumerator SendResponseToInitiator(DialogController sender, DialogNode responce)
    {
        ShowUI(responce);
        yield return StartCoroutine(WaitWhilePickingConversation());
        // pickedConversation indexes the shown node's answers. Resetting it makes the next round
        // wait for a fresh pick.
        sender.ReceiveResponse(responce.PossibleAnswers[pickedConversation]);
        pickedConversation = NO_CONVERSATION;
    }


    private void ShowUI(DialogNode entryPoint)
    {

    }


    private void LoadConversationsTree()
    {
        possibleDialogStarts = DialogData.LoadDialog(charType);
    }
}
