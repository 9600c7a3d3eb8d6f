namespace zaltania.VeraControllerLib
{
    /// <summary>
    /// Possible change types the the controller could be in.
    /// </summary>
    public enum HAChangeType
    {
        /// <summary>
        /// Member order sets the underlying int values, so inserting or reordering members changes
        /// any stored or compared numeric value.
        /// </summary>
        None,
        Locate,
        DeviceData,
        BaseStatus,
        StatusChange,
        Action,
        Download,
        DeviceStatus
    }
}
