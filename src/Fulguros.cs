/*
 * Declares a Boss subclass that adds no members or behavior of its own.
 */
using UnityEngine;

public class Fulguros : Boss
{
}
