namespace SafeQUIClient.Resources
{
    /// <summary>
    /// The client's texts, kept in Resource.resx.
    /// </summary>
    public static class Resource
    {
        private static System.Resources.ResourceManager resourceManager;

        /// <summary>
        /// Created on first access and reused; the base name must match the embedded resource built
        /// from Resource.resx.
        /// </summary>
        public static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                    resourceManager = new System.Resources.ResourceManager("SafeQUIClient.Resources.Resource", typeof(Resource).Assembly);
                return resourceManager;
            }
        }
    }
}
