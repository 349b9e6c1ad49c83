using System;
using MelmeNix.Runtime;
using MelmeNix.Runtime.BackwardCompatible;
using MelmeNix.Runtime.Persistence;
using MelmeNix.Runtime.Persistence.Version300;
using MelmeNix.Runtime.Persistence.Version310;
using MelmeNix.Runtime.Persistence.Version320;

namespace MelmeNix.Runtime.Persistence.ProjectConversion
{
    /// <summary>
    /// Defines an implementation of the IDbAdapterConverterFactory interface.
    /// </summary>
    public class DbAdapterConverterFactory : IDbAdapterConverterFactory
    {
        /// <summary>
        /// Passed to every converter and to the 3.00 and 3.10 trial reads; changing it can change
        /// which version a blob is detected as.
        /// </summary>
        private TypeBindingPolicy bindingPolicy;

        /// <summary>
        /// Constructor.
        /// </summary>
        public DbAdapterConverterFactory() : this ( new TypeBindingPolicy ( ) )
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public DbAdapterConverterFactory ( TypeBindingPolicy bindingPolicy )
        {
            // No null check here, unlike the property setter, so a null given to this constructor
            // is stored as is.
            this.bindingPolicy = bindingPolicy;
        }


        /// <summary>
        /// Gets/sets the type binding policy.
        /// </summary>
        /// <exception cref="ArgumentNullException">In the setter: value is null.</exception>
        public TypeBindingPolicy BindingPolicy
        {
            get {  return bindingPolicy; }
            set
            {
                // Null is rejected because converters and trial reads receive this policy
                // directly.
                if ( value == null )
                    throw new ArgumentNullException ( "value" );
                bindingPolicy = value;
            }
        }




        /// <summary>
        /// Creates a concrete implementation of the IDbAdapterConverter interface.
        /// </summary>
        /// <param name="runtimeFrame">Reference to the top DBAdapter for which a converter 
        /// should be created. This is necessary as the converter may need to communicate with
        /// the gateways.</param>
        public IDbAdapterConverter CreateDbAdapterConverter ( IRuntimeFrame runtimeFrame )
        {
            // The converter gets the policy current at creation time; later changes to
            // BindingPolicy do not reach converters already created.
            return new ProjectConverter ( runtimeFrame, BindingPolicy );
        }


        /// <summary>
        /// Creates a concrete implementation of the IEngineeringDataConverter interface.
        /// </summary>
        /// <param name="runtimeFrame">A reference to the top DBAdapter for which the converter should be created.
        /// This is necessary as the converter may need to communicate with the gateways.</param>
        /// <param name="sourceVersion">The version of the source engineering data to convert.</param>
        /// <exception cref="NotSupportedException">The engineering data version is unknown.</exception>
        public IEngineeringDataConverter CreateEngineeringDataConverter ( IRuntimeFrame runtimeFrame , EngineeringDataVersions sourceVersion )
        {
            // Version 2.00 has a converter here but none of the Get...Version methods ever return
            // it; that value has to come from elsewhere.
            switch ( sourceVersion )
            {
                case EngineeringDataVersions.VostEdit_200:
                    return new LegacyEngineeringDataConverter ( runtimeFrame , BindingPolicy );
                case EngineeringDataVersions.VostEdit_300:
                    return new EngineeringDataConverter300 ( runtimeFrame , BindingPolicy );
                case EngineeringDataVersions.VostEdit_310:
                    return new Version310EngineeringDataConverter ( runtimeFrame , BindingPolicy );
                case EngineeringDataVersions.VostEdit_320:
                    return new EngineeringDataConverter320 ( runtimeFrame , BindingPolicy );
                default:
                    // Any version without a case, including new enum members, ends here; the
                    // message is just the enum name.
                    throw new NotSupportedException ( sourceVersion.ToString ( ) );
            }
        }


        /// <summary>
        /// Returns the version of the provided project engineering data.
        /// </summary>
        /// <param name="projectEngineeringData">Project engineering data of version 3.0 or higher.</param>
        /// <exception cref="NotSupportedException">The engineering data version is unknown.</exception>
        public EngineeringDataVersions GetProjectEngineeringDataVersion ( byte[ ] projectEngineeringData )
        {
            // Detection is by trial deserialization in order 3.00, 3.10, 3.20; the first format
            // that reads without throwing wins. If a blob could be read by more than one format,
            // the earlier version is reported, so changing this order can change the result.
            if ( ResolveProjectEngineeringDataVersion300 ( projectEngineeringData ) )
                return EngineeringDataVersions.VostEdit_300;

            if ( ResolveProjectEngineeringDataVersion310 ( projectEngineeringData ) )
                return EngineeringDataVersions.VostEdit_310;

            if ( ResolveProjectEngineeringDataVersion320 ( projectEngineeringData ) )
                return EngineeringDataVersions.VostEdit_320;

            // Reached only when all three formats failed to read the blob, including for null or
            // empty input if each deserializer throws on it.
            throw new NotSupportedException ( "Unknown project engineering data version." );
        }


        /// <summary>
        /// Returns the version of the provided topology node engineering data.
        /// </summary>
        /// <param name="topologyNodeEngineeringData">Topology node engineering data of version 3.0 or higher.</param>
        /// <exception cref="NotSupportedException">The engineering data version is unknown.</exception>
        public EngineeringDataVersions GetTopologyNodeEngineeringDataVersion ( byte[ ] topologyNodeEngineeringData )
        {
            // Same first-match order as for project data: 3.00, then 3.10, then 3.20.
            if ( ResolveTopologyNodeEngineeringDataVersion300 ( topologyNodeEngineeringData ) )
                return EngineeringDataVersions.VostEdit_300;

            if ( ResolveTopologyNodeEngineeringDataVersion310 ( topologyNodeEngineeringData ) )
                return EngineeringDataVersions.VostEdit_310;

            if ( ResolveTopologyNodeEngineeringDataVersion320 ( topologyNodeEngineeringData ) )
                return EngineeringDataVersions.VostEdit_320;

            throw new NotSupportedException ( "Unknown topology node engineering data version." );
        }


        /// <summary>
        /// Returns the version of the provided dtm engineering data.
        /// </summary>
        /// <param name="dtmEngineeringData">Dtm engineering data of version 3.0 or higher.</param>
        /// <exception cref="NotSupportedException">The engineering data version is unknown.</exception>
        public EngineeringDataVersions GetDtmEngineeringDataVersion ( byte[ ] dtmEngineeringData )
        {
            // Same first-match order as for project data: 3.00, then 3.10, then 3.20.
            if ( ResolveDtmEngineeringDataVersion300 ( dtmEngineeringData ) )
                return EngineeringDataVersions.VostEdit_300;

            if ( ResolveDtmEngineeringDataVersion310 ( dtmEngineeringData ) )
                return EngineeringDataVersions.VostEdit_310;

            if ( ResolveDtmEngineeringDataVersion320 ( dtmEngineeringData ) )
                return EngineeringDataVersions.VostEdit_320;

            throw new NotSupportedException ( "Unknown dtm engineering data version." );
        }



        /// <summary>
        /// Determines whether the provided blob is version 3.00 project engineering data.
        /// </summary>
        /// <param name="projectEngineeringData">The engineering data to be tested.</param>
        private bool ResolveProjectEngineeringDataVersion300 ( byte [ ] projectEngineeringData )
        {
            // Any exception, of any type, counts as "not this version", so a failure inside the
            // deserializer looks the same as a format mismatch. The deserialized object is
            // discarded; only the success matters.
            try
            {
                new Version300.ProjectEngineeringData ( ).Deserialize ( projectEngineeringData , BindingPolicy );
                return true;
            }
            catch ( Exception )
            {
                return false;
            }
        }


        /// <summary>
        /// Determines whether the provided blob is version 3.10 Project engineering data.
        /// </summary>
        /// <param name="projectEngineeringData">The engineering data to be tested.</param>
        private bool ResolveProjectEngineeringDataVersion310 ( byte [ ] projectEngineeringData )
        {
            // Every exception is swallowed here; the instance is created only for the trial read
            // and then dropped.
            try
            {
                new Version310.ProjectEngineeringData ( ).Deserialize ( projectEngineeringData , BindingPolicy );
                return true;
            }
            catch ( Exception )
            {
                return false;
            }
        }
        /// <summary>
        /// Determines whether the provided blob is version 3.20 Project engineering data.
        /// </summary>
        /// <param name="projectEngineeringData">The engineering data to be tested.</param>
        private bool ResolveProjectEngineeringDataVersion320 ( byte [ ] projectEngineeringData )
        {
            // Unlike the 3.00 and 3.10 checks, the 3.20 format is read through a static call that
            // does not take the binding policy.
            try
            {
                Version320.ProjectEngineeringData.Deserialize ( projectEngineeringData );
                return true;
            }
            catch ( Exception )
            {
                return false;
            }
        }



        /// <summary>
        /// Determines whether the provided blob is version 3.00 topology node engineering data.
        /// </summary>
        /// <param name="topologyNodeEngineeringData">The engineering data to be tested.</param>
        private bool ResolveTopologyNodeEngineeringDataVersion300 ( byte [ ] topologyNodeEngineeringData )
        {
            try
            {
                new Version300.TopologyNodeEngineeringData ( ).Deserialize ( topologyNodeEngineeringData , BindingPolicy );
                return true;
            }
            catch ( Exception )
            {
                return false;
            }
        }

        /// <summary>
        /// Determines whether the provided blob is version 3.10 topology node engineering data.
        /// </summary>
        /// <param name="topologyNodeEngineeringData">The engineering data to be tested.</param>
        private bool ResolveTopologyNodeEngineeringDataVersion310 ( byte [ ] topologyNodeEngineeringData )
        {
            try
            {
                new Version310.TopologyNodeEngineeringData ( ).Deserialize ( topologyNodeEngineeringData , BindingPolicy );
                return true;
            }
            catch ( Exception )
            {
                return false;
            }
        }
        /// <summary>
        /// Determines whether the provided blob is version 3.20 topology node engineering data.
        /// </summary>
        /// <param name="topologyNodeEngineeringData">The engineering data to be tested.</param>
        private bool ResolveTopologyNodeEngineeringDataVersion320 ( byte [ ] topologyNodeEngineeringData )
        {
            // The 3.20 check is a static call with no binding policy, unlike the older formats.
            try
            {
                Version320.TopologyNodeEngineeringData.Deserialize ( topologyNodeEngineeringData );
                return true;
            }
            catch ( Exception )
            {
                return false;
            }
        }




        /// <summary>
        /// Determines whether the provided blob is version 3.00 dtm engineering data.
        /// </summary>
        /// <param name="dtmEngineeringData">The engineering data to be tested.</param>
        private bool ResolveDtmEngineeringDataVersion300 ( byte [ ] dtmEngineeringData )
        {
            try
            {
                new Version300.DtmEngineeringData ( ).Deserialize ( dtmEngineeringData , BindingPolicy );
                return true;
            }
            catch ( Exception )
            {
                return false;
            }
        }

        /// <summary>
        /// Determines whether the provided blob is version 3.10 dtm engineering data.
        /// </summary>
        /// <param name="dtmEngineeringData">The engineering data to be tested.</param>
        private bool ResolveDtmEngineeringDataVersion310 ( byte [ ] dtmEngineeringData )
        {
            try
            {
                new Version310.DtmEngineeringData ( ).Deserialize ( dtmEngineeringData , BindingPolicy );
                return true;
            }
            catch ( Exception )
            {
                return false;
            }
        }
        /// <summary>
        /// Determines whether the provided blob is version 3.20 dtm engineering data.
        /// </summary>
        /// <param name="dtmEngineeringData">The engineering data to be tested.</param>
        private bool ResolveDtmEngineeringDataVersion320 ( byte [ ] dtmEngineeringData )
        {
            // The 3.20 check is a static call with no binding policy, unlike the older formats.
            try
            {
                Version320.DtmEngineeringData.Deserialize ( dtmEngineeringData );
                return true;
            }
            catch ( Exception )
            {
                return false;
            }
        }

    }
}
