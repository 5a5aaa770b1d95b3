/*
 * An empty behaviour with no members, adding nothing beyond MonoBehaviour.
 */
using UnityEngine;

public class PreBanner : MonoBehaviour
{

}
