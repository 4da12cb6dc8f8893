/*
 * Declares an iOS achievement component that has no fields or methods.
 */
using UnityEngine;
using System.Collections.Generic;                // Required for Lists and Dictionaries

public class Achievements_iOS : MonoBehaviour
{

}
