namespace CalraVan
{
    /// <summary>
    /// Declares no members and carries no state or behaviour.
    /// </summary>
    class DC_Enums
    {
    }
}
