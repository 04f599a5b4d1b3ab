/*
 * Holds a reflected property and a nullable index, set together by the public constructor; the
 * private parameterless constructor leaves both null.
 */
using System;
using System.Reflection;
using ApplicationSuiteLibrary;


namespace Dynamic_Forms
{
    public class DynamicTag
    {
        public PropertyInfo PropertyInfo { get; set; }
        public int? Index { get; set; }

        public DynamicTag(PropertyInfo pi, int? index)
        {
            PropertyInfo = pi;
            Index = index;
        }

        private DynamicTag()
        {
            PropertyInfo = null;
            Index = null;
        }

    }
}
