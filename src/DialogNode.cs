/// <summary>
/// A node in a dialog tree, identified by a string key. An end node has no answers and no reaction;
/// an inner node holds its answer nodes and an optional reaction. DoReaction runs the stored
/// reaction or one passed in, and does nothing when that reaction is null. Answers can still be set
/// after construction, so nodes can be linked after they are created.
/// </summary>
public class DialogNode
{
    public delegate void SomeReaction();


    private string dialogKey;
    private bool isDialogEnd;
    private DialogNode[] possibleAnswers;
    private SomeReaction standardReaction;

    public DialogNode(string dialogKey, bool isDialogEnd)
    {
        this.dialogKey = dialogKey;
        this.isDialogEnd = isDialogEnd;
        possibleAnswers = null;
        standardReaction = null;
    }

    public DialogNode(string dialogKey, DialogNode[] possibleAnswers, SomeReaction standardReaction)
    {
        this.dialogKey = dialogKey;
        isDialogEnd = false;
        this.possibleAnswers = possibleAnswers;
        this.standardReaction = standardReaction;
    }

    public string DialogKey
    {
        get
        {
            return dialogKey;
        }
    }

    public void DoReaction()
    {
        DoReaction(standardReaction);
    }

    public void DoReaction(SomeReaction reaction)
    {
        if (reaction != null)
        {
            reaction.Invoke();
        }
    }

    public DialogNode[] PossibleAnswers
    {
        get
        {
            return possibleAnswers;
        }
        set
        {
            possibleAnswers = value;
        }
    }

    public bool IsDialogEnd
    {
        get
        {
            return isDialogEnd;
        }
    }
}
