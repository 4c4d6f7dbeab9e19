/*
 * An empty Unity component with no fields or methods.
 */
using Facebook.Unity;
using UnityEngine;

public class FacebookLeaderboard : MonoBehaviour
{
  
}
