/*
 * Holds a grid event frozen for a number of turns. While the countdown is above zero, each
 * DoAction uses up one turn and returns CANT_DO_EVENT; at zero it returns CAN_DO_EVENT. The
 * countdown setter spawns one effect object per parent when the count turns positive and removes
 * them at zero.
 */
using UnityEngine;

public class FrozenEventAction : ActionWithGridEvent
{
    private int frozenCountdown;

    public FrozenEventAction(GameObject prefab)
    {
        frozenCountdown = 0;
        effectPrefab = prefab;
    }

    public bool IsFrozen
    {
        get { return frozenCountdown>0; }
    }

    private int FrozenCountdown
    {
        get { return frozenCountdown; }
        set
        {
            // Without parents only the number changes; no effect objects are made or removed.
            if(parents != null)
            {
                if (value > 0)
                {
                    // Effects are made once, and a further positive value keeps the existing ones.
                    if (GO == null)
                    {
                        GO = new GameObject[parents.Length];
                        for(int i=0;i<GO.Length;++i)
                        {
                            GO[i] = GameObject.Instantiate(effectPrefab, parents[i].transform);

                            Vector3 s;

                            // Each effect copies the tk2dSprite scale of its parent, or of a
                            // sprite found among the parent's children when the parent has none.
                            if(parents[i].GetComponent<tk2dSprite>())
                            {
                                s = parents[i].GetComponent<tk2dSprite>().scale;
                            }
                            else
                            {
                                s = parents[i].GetComponentInChildren<tk2dSprite>().scale;
                            }

                            GO[i].GetComponent<tk2dSprite>().scale = s;
                        }
                    }
                }
                else if (value == 0)
                {
                    if (GO != null)
                    {
                        for(int i=0;i<GO.Length;++i)
                        {
                            GameObject.Destroy(GO[i]);
                        }                        
                        GO = null;
                    }
                }
            }

            frozenCountdown = value;
        }
    }

    public override int DoAction()
    {
        if (IsFrozen)
        {
            FrozenCountdown--;
        }
        else
        {
            return CAN_DO_EVENT;
        }

        return CANT_DO_EVENT;
    }

    public void AddCountdown(int countdown)
    {
        // Example: after adding 2, the next two DoAction calls count 2 to 1 and then 1 to 0, which
        // removes the effects, and the third call returns CAN_DO_EVENT.
        FrozenCountdown += countdown;
    }

    public override bool IsActive
    {
        get
        {
            // IsActive follows the countdown, and assignments to it are ignored.
            return IsFrozen;
        }

        set
        {
            
        }
    }
}
