#pragma warning disable 1591

namespace Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.19041.5609")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal partial class XamlTypeInfoProvider
    {
        private string[] _typeNameTable;
        private global::System.Type[] _typeTable;
        private global::System.Collections.Generic.List<global::Windows.UI.Xaml.Markup.IXamlMetadataProvider> _otherProviders;
                public global::Windows.UI.Xaml.Markup.IXamlType GetXamlTypeByType(global::System.Type type)
        {
            global::Windows.UI.Xaml.Markup.IXamlType result;
            lock (_xamlTypeCacheByType)
            {
                if (_xamlTypeCacheByType.TryGetValue(type, out result))
                {
                   return result;
                }
                int typeIndex = LookupTypeIndexByType(type);
                if (typeIndex != -1)
                {
                    result = CreateXamlType(typeIndex);
                }

                // If we only have a "stub" representation for this type, check to see if some
                // other provider has a more official representation of the type.
                // We always cache the very first answer we get for a type, because that will 
                // prevent infinite recursion if a provider somewhere is badly behaved.
                XamlUserType userType = result as XamlUserType;
                if (result == null || (userType != null && userType.IsReturnTypeStub && !userType.IsLocalType))
                {
                   
                    // Check other providers
                    global::Windows.UI.Xaml.Markup.IXamlType otherType = CheckOtherMetadataProvidersForType(type);
                    if(otherType != null)
                    {
                        if(otherType.IsConstructible || result == null)
                        {   // Assume if the new type is non-constructible, the old non-constructible stub might be better 
                            result = otherType;
                        }
                    }
                }

                if(result != null)
                { 
                    _xamlTypeCacheByName.Add(result.FullName, result);
                    _xamlTypeCacheByType.Add(result.UnderlyingType, result);
                }
            } // lock
            return result;
        }
        public global::Windows.UI.Xaml.Markup.IXamlType GetXamlTypeByName(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
                return null;

            global::Windows.UI.Xaml.Markup.IXamlType result;
            lock (_xamlTypeCacheByType)
            {
                if (_xamlTypeCacheByName.TryGetValue(typeName, out result))
                {
                   return result;
                }

                int typeIndex = LookupTypeIndexByName(typeName);
                if (typeIndex != -1)
                {
                    result = CreateXamlType(typeIndex);
                }

                // If we only have a "stub" representation for this type, check to see if some
                // other provider has a more official representation of the type.
                // We always cache the very first answer we get for a type, because that will 
                // prevent infinite recursion if a provider somewhere is badly behaved.
                XamlUserType userType = result as XamlUserType;
                if (result == null || (userType != null && userType.IsReturnTypeStub && !userType.IsLocalType))
                {
                   
                    // Check other providers
                    global::Windows.UI.Xaml.Markup.IXamlType otherType = CheckOtherMetadataProvidersForName(typeName);
                    if(otherType != null)
                    {
                        if(otherType.IsConstructible || result == null)
                        {   // Assume if the new type is non-constructible, the old non-constructible stub might be better 
                            result = otherType;
                        }
                    }
                }

                if(result != null)
                { 
                    _xamlTypeCacheByName.Add(result.FullName, result);
                    _xamlTypeCacheByType.Add(result.UnderlyingType, result);
                }
            } // lock
            return result;
        }
        public global::Windows.UI.Xaml.Markup.IXamlMember GetMemberByLongName(string longMemberName)
        {
            if (string.IsNullOrEmpty(longMemberName))
                return null;

            global::Windows.UI.Xaml.Markup.IXamlMember result;

            lock (_xamlMembers)
            {
                if(_xamlMembers.TryGetValue(longMemberName, out result))
                {
                    return result;
                }

                result = CreateXamlMember(longMemberName);
                if(result != null) 
                {
                    _xamlMembers.Add(longMemberName, result);
                }
            }
            return result;
        }
    }
}
