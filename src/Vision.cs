/*
 * A boss class that adds nothing to its Boss base.
 */
using UnityEngine;

public class Vision : Boss
{

}
