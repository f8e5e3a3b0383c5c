/*
 * Boss subtype that adds nothing and keeps all inherited Boss behaviour.
 */
using UnityEngine;

public class BossDarkValiant : Boss
{
}
