/*
 * Holds a collection of Type objects and creates objects from a type name through reflection.
 */
using System;

namespace Lordevan.Common
{
   [System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling" )]
   public class TypeContainer
    {
	   private TypeCollection<Type> types;
	   public TypeCollection<Type> Types{get{return types;}}

		public TypeContainer()
        {
            types = new TypeCollection<Type>();
        }

        /// <summary>
        /// Returns null when Type.GetType cannot resolve the name; otherwise Activator calls the
        /// type's parameterless constructor.
        /// </summary>
        public static object CreateInstance( string typeName )
        {
            Type t = Type.GetType(typeName);
 
			if(t != null)
			{
				return Activator.CreateInstance ( t );
			}
 			return null;
		}
    }

   public class TypeCollection<T>:System.Collections.ObjectModel.Collection<T>
   {
        public TypeCollection()
		{
		}
   }
}
