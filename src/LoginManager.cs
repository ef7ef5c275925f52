/*
 * Declares an empty UI singleton with no members of its own.
 */
using UnityEngine;

public class LoginManager : UI_Singleton<LoginManager>
{
}
