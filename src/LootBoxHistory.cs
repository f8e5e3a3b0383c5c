/*
 * Holds one storage-key template whose @?@ placeholder is replaced to form a key.
 */
using UnityEngine;

public class LootBoxHistory
{
    public static string KEY_STORE_LOOT_BOX = "key_store_loot_box_@?@";
}
