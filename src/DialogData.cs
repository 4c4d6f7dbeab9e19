/*
 * Builds a fixed Poseidon conversation as a chain of DialogNode arrays, each holding one node;
 * other characters get null.
 */
using UnityEngine;

public class DialogData
{
    private static readonly string[] POSEIDON_KEYS = 
    {
        "Poseidon.Phrase1",
        "MainHero.Okay",
        "Poseidon.Phrase2",
        "MainHero.Okay",
        "Poseidon.Phrase3",
        "MainHero.Okay",
        "Poseidon.Phrase4",
        "MainHero.Okay",
    };

    public static DialogNode[] LoadDialog(CharactersType character)
    {
        switch (character)
        {
            case CharactersType.Poseidon:
                return LoadPoseidonDialog();

            default:
                return null;
        }
    }

    private static DialogNode[] LoadPoseidonDialog()
    {
        DialogNode[] nextNode = null;

        var newNode = new DialogNode[] { new DialogNode(POSEIDON_KEYS[POSEIDON_KEYS.Length-1], true) };
        
        // Built from the end: the last key becomes the node flagged true, then each earlier key
        // wraps the chain so far. With 8 keys the loop runs for indexes 6 down to 0 and returns
        // the Phrase1 node.
        for (int i = POSEIDON_KEYS.Length-2; i >= 0; --i)
        {
            nextNode = new DialogNode[] { new DialogNode(POSEIDON_KEYS[i], newNode, null) };
            newNode = nextNode;
        }

        return nextNode;
    }
}
