/*
 * Declares an empty class with no members or behavior.
 */
using UnityEngine;
namespace PC
{
    public class PCItemRepository
    {
    }
}
