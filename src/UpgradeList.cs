/*
 * Component with no fields or methods; adding it gives an object no behaviour.
 */
using UnityEngine;

public class UpgradeList : MonoBehaviour 
{
}
