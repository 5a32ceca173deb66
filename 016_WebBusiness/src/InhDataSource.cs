namespace WebBusiness
{
    /// <summary>
    /// A collection that other objects can be resolved from and put back into by key, with the
    /// value that links it to its owner.
    /// </summary>
    public interface InhDataSource
    {
        /// <summary>
        /// The loaded object with that key, or null.
        /// </summary>
        object GetByKey(object key);

        /// <summary>
        /// Puts the object in, replacing the loaded one with the same key.
        /// </summary>
        void SetObject(object value);

        object LinkValue { get; set; }
    }
}
