using UnityEngine;

/// <summary>
/// Declaration order fixes the values, from None as 0 to PermaLocked as 3, so reordering changes
/// stored integers.
/// </summary>
public enum MovementTransferOnJump // The possible ways we can transfer the velocity when jumping
{
    None,
    InitTransfer,
    PermaTransfer,
    PermaLocked
}
