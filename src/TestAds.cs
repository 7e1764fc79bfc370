/*
 * Empty MonoBehaviour with no members; attaching it to an object changes nothing.
 */
using UnityEngine;
using UnityEngine.Advertisements;


public class TestAds : MonoBehaviour 
{
}
