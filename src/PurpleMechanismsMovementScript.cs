/*
 * While mechanismIsActivated is set, moves an arena mechanism each frame: plain ones rotate about
 * Z, and chain ones scroll two chain sprites vertically and wrap them so they form an endless
 * loop. Speed is baseMovementSpeed times one of two static multipliers, chosen by isSecondary, so
 * one assignment changes every mechanism of that kind. Start places the chains at a random phase.
 * The sorting orders are swapped so that the higher chain draws with the upper order.
 */
using UnityEngine;

public class PurpleMechanismsMovementScript : MonoBehaviour
{
    /// <summary>
    /// Static floats start at 0, so nothing moves until some code assigns them.
    /// </summary>
    public static float currentMovementSpeedMultiplier, currentSecondaryMultiplier;
    [SerializeField] private bool isSecondary;
    [SerializeField] public bool mechanismIsActivated;
    [SerializeField] private float baseMovementSpeed;
    [SerializeField] private bool isChain;
    private Vector3 workVector;
    private float rotation;
    [SerializeField] private GameObject chain1, chain2;
    private int movementDirection;
    private SpriteRenderer chain1SR, chain2SR;
    private int upperChainOrderInLayer, lowerChainOrderInLayer;
    private float chainLength;
    private float localMechanismMultiplier;

    private void Awake()
    {
        // Length of one chain segment; Start places the two segments this far apart.
        chainLength = 6.55f;

        if (isChain)
        {
            chain1SR = chain1.GetComponent<SpriteRenderer>();
            chain2SR = chain2.GetComponent<SpriteRenderer>();
        }
    }

    private void Start()
    {
        // Sign of the speed; a speed of zero counts as positive.
        if (baseMovementSpeed >= 0)
        {
            movementDirection = 1;
        }
        else
        {
            movementDirection = -1;
        }

        if (isChain)
        {
            upperChainOrderInLayer = chain1SR.sortingOrder;
            lowerChainOrderInLayer = chain2SR.sortingOrder;

            // Random phase: chain1 gets a local Y in [-chainLength/2, chainLength/2], and chain2
            // sits one chainLength below it when chain1 is above zero, otherwise above it.
            // Example: with chainLength 6.55, chain1 at 2 puts chain2 at -4.55, and chain1 at -1
            // puts chain2 at 5.55.
            workVector.Set(chain1.transform.localPosition.x, Random.Range(-chainLength * 0.5f, chainLength * 0.5f), chain1.transform.localPosition.z);
            chain1.transform.localPosition = workVector;

            int auxMultiplier;

            if (workVector.y > 0)
            {
                auxMultiplier = 1;
            }
            else
            {
                auxMultiplier = -1;
            }

            workVector.Set(chain2.transform.localPosition.x, workVector.y - chainLength * auxMultiplier, chain2.transform.localPosition.z);
            chain2.transform.localPosition = workVector;
        }
    }

    private void Update()
    {
        if (mechanismIsActivated)
        {
            MechanismMovement();
        }
    }

    private void MechanismMovement()
    {
        if (isSecondary)
        {
            localMechanismMultiplier = currentSecondaryMultiplier;
        }
        else
        {
            localMechanismMultiplier = currentMovementSpeedMultiplier;
        }

        if (!isChain)
        {
            rotation = baseMovementSpeed * localMechanismMultiplier * Time.deltaTime;

            workVector.Set(0, 0, rotation);
            transform.Rotate(workVector);
        }
        else
        {
            // When chain2's local Y passes chainLength, it snaps one chainLength (scaled by
            // localScale.x) behind chain1 in the movement direction; otherwise it moves by speed
            // times multiplier times deltaTime. The check reads local Y, while the move writes
            // world Y.
            if (Mathf.Abs(chain2.transform.localPosition.y) > chainLength)
            {
                workVector.Set(chain2.transform.position.x, chain1.transform.position.y - chainLength * transform.localScale.x * movementDirection, chain2.transform.position.z);
            }
            else
            {
                workVector.Set(chain2.transform.position.x, chain2.transform.position.y + baseMovementSpeed * localMechanismMultiplier * Time.deltaTime, chain2.transform.position.z);
            }
            chain2.transform.position = workVector;

            // chain1 follows the same rule, measured against chain2's position that was just
            // updated.
            if (Mathf.Abs(chain1.transform.localPosition.y) > chainLength)
            {
                workVector.Set(chain1.transform.position.x, chain2.transform.position.y - chainLength * transform.localScale.x * movementDirection, chain1.transform.position.z);
            }
            else
            {
                workVector.Set(chain1.transform.position.x, chain1.transform.position.y + baseMovementSpeed * localMechanismMultiplier * Time.deltaTime, chain1.transform.position.z);
            }
            chain1.transform.position = workVector;

            // The higher chain gets the upper sorting order recorded in Start.
            if (chain1.transform.position.y - chain2.transform.position.y > 0)
            {
                chain1SR.sortingOrder = upperChainOrderInLayer;
                chain2SR.sortingOrder = lowerChainOrderInLayer;
            }
            else
            {
                chain2SR.sortingOrder = upperChainOrderInLayer;
                chain1SR.sortingOrder = lowerChainOrderInLayer;
            }
        }
    }
}
