/*
 * Changes the Category, Description, DisplayName, ReadOnly and Browsable metadata that
 * TypeDescriptor reports for a named public property of T, by writing private fields through
 * reflection. The Set methods require the attribute to be declared on the property already, and
 * overwrite a field inside the attribute instance held by the property's descriptor. The Add
 * methods require the attribute to be absent, and write a non-public field of the MemberDescriptor
 * itself. The Set and Add paths report failure by throwing, and otherwise return true.
 */
using HslCommunication.Core;
using QuaroZo;
using pSpaceCTLNET;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Linq;
using System.Reflection;


namespace QuaviRix
{
    /// <summary>
    /// T is used only through typeof(T): no instance of T is created or held, and the class keeps
    /// no state of its own.
    /// </summary>
    public class PropertyAttribute<T>
    {
        public bool SetCategory(string propertyName, string value)
        {
            return SetAttributes<CategoryAttribute>(propertyName, value);
        }
        public bool SetDescription(string propertyName, string value)
        {
            return SetAttributes<DescriptionAttribute>(propertyName, value);
        }
        public bool SetDisplayName(string propertyName, string value)
        {
            return SetAttributes<DisplayNameAttribute>(propertyName, value);
        }
        public bool SetReadOnly(string propertyName, bool value)
        {
            return SetAttributes<ReadOnlyAttribute>(propertyName, value);
        }
        public bool SetBrowsable(string propertyName, bool value)
        {
            return SetAttributes<BrowsableAttribute>(propertyName, value);
        }

        /// <summary>
        /// Searches T's public properties one by one for an exact, case-sensitive name match. It
        /// returns null when none matches, which IsExist turns into false and SetAttributes turns
        /// into an exception.
        /// </summary>
        private System.Reflection.PropertyInfo GetPropertyInfo(string propertyName)
        {
            ///获得属性
            PropertyInfo[] properties = typeof(T).GetProperties();
            foreach (PropertyInfo p in properties)
            {
                if (p.Name == propertyName)
                {
                    return p;
                }
                else
                {
                    continue;
                }
            }
            return null;
        }
        public bool IsExist(string propertyName)
        {
            return GetPropertyInfo(propertyName) != null ? true : false;
        }

        /// <summary>
        /// Reads A through reflection on the PropertyInfo, not through TypeDescriptor. It returns
        /// false both when the property is missing and when the property lacks A. If A is declared
        /// more than once, Attribute.GetCustomAttribute throws AmbiguousMatchException.
        /// </summary>
        public bool IsExist<A>(string propertyName)
        {

            ///步骤2：获取指定的属性 当前属性
            PropertyInfo currentProperty = GetPropertyInfo(propertyName);
            /// 步骤3：在属性存在的情况下， 获取 Attribute  T类型的 Attribute
            if (currentProperty != null)
            {
                /// 3.1 获得Type
                Type attType = typeof(A);
                /////传入我们需要的特性， 获取指定属性的 特性 
                System.Attribute t = Attribute.GetCustomAttribute(currentProperty, attType);
                if (t != null)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Value is passed as object so that one method serves both string and bool attributes. It
        /// must match the type of each field it is written to, or FieldInfo.SetValue throws.
        /// </summary>
        private bool SetAttributes<A>(string propertyName, Object value)
        {

            ///步骤2：获取指定的属性 当前属性
            PropertyInfo currentProperty = GetPropertyInfo(propertyName);
            /// 步骤3：在属性存在的情况下， 获取 Attribute  T类型的 Attribute
            if (currentProperty != null)
            {
                /// 3.1 获得Type
                Type attType = typeof(A);
                /////传入我们需要的特性， 获取指定属性的 特性 
                System.Attribute t = Attribute.GetCustomAttribute(currentProperty, attType);
                if (t != null)
                {
                    string fieldName = string.Empty;
                    // Maps the attribute type to a name fragment that selects which private field
                    // to overwrite. Any other attribute type throws before anything is written.
                    switch (attType.Name)
                    {
                        case "CategoryAttribute":
                            fieldName = "categoryValue";
                            break;
                        case "DescriptionAttribute":
                            fieldName = "description";
                            break;
                        case "DisplayNameAttribute":
                            fieldName = "displayName";
                            break;
                        case "ReadOnlyAttribute":
                            fieldName = "isreadonly";
                            break;
                        case "BrowsableAttribute":
                            fieldName = "browsable";
                            break;
                        default:
                            throw new Exception(string.Format("不能设置{0}的值", attType.Name));
                    }

                    // The instance changed is the one in TypeDescriptor's property collection,
                    // found by attribute type, not the one returned by GetCustomAttribute above.
                    // The new value is therefore seen by code that reads metadata through
                    // TypeDescriptor.
                    PropertyDescriptorCollection atts = TypeDescriptor.GetProperties(typeof(T));

                    /// 步骤6： 获取对当前的特性的所有字段，循环查找需要的字段  类型是什么
                    /// 
                    FieldInfo[] fis = attType.GetTypeInfo().DeclaredFields.ToArray();
                    #region 设置T类型 中 Category的categoryValue的值                                                                         
                    // Fields match by case-insensitive substring: with fieldName "displayName",
                    // any declared field whose lowercase name contains "displayname" is set. Every
                    // match is written, and if none matches, nothing changes and true is still
                    // returned.
                    foreach (FieldInfo fi in fis)
                    {
                        if (fi.Name.ToLower().IndexOf(fieldName.ToLower()) >= 0)
                        {
                            ///赋值
                            fi.SetValue(atts[currentProperty.Name].Attributes[attType], value);
                        }

                    }
                    #endregion
                    return true;
                }
                else
                {
                    throw new Exception(string.Format("{0}不存在{1}特性", propertyName, attType.Name));
                }
            }
            else
            {
                throw new Exception(string.Format("不存在{0}属性", propertyName));
            }
        }

        private bool AddAttributes<A>(string propertyName, Object value)
        {
            Type attType = typeof(A);
            string fieldName = string.Empty;
            switch (attType.Name)
            {
                case "CategoryAttribute":
                    fieldName = "category";
                    break;
                case "DescriptionAttribute":
                    fieldName = "description";
                    break;
                case "DisplayNameAttribute":
                    fieldName = "displayName";
                    break;
                default:
                    throw new Exception(string.Format("不能添加{0}的值", attType.Name));
            }
            // Runs after the switch, so an unsupported attribute type fails first. The check reads
            // attributes declared in code, so a value written by an earlier Add call does not make
            // a later call throw.
            if (IsExist<A>(propertyName))
            {
                throw new Exception(string.Format("已存在{0},不能继续添加", attType.Name));
            }

            #region 设置T类型 中 {propertyName}的 {fieldName}的值     
            PropertyDescriptorCollection atts = TypeDescriptor.GetProperties(typeof(T));
            Type memType = typeof(MemberDescriptor);
            // Looks up an exact, case-sensitive field name on MemberDescriptor. If the property
            // does not exist, atts[propertyName] is null and SetValue on this instance field
            // throws. If the field is not found, fi is null and the call throws
            // NullReferenceException.
            FieldInfo fi = memType.GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.CreateInstance);
            fi.SetValue(atts[propertyName], value);
            #endregion
            return true;
        }
        public bool AddCategory(string propertyName, string value)
        {
            return AddAttributes<CategoryAttribute>(propertyName, value);
        }
        public bool AddDescription(string propertyName, string value)
        {
            return AddAttributes<DescriptionAttribute>(propertyName, value);
        }
        public bool AddDisplayName(string propertyName, string value)
        {
            return AddAttributes<DisplayNameAttribute>(propertyName, value);
        }
        [Obsolete("没找到合适方法添加ReadOnly特性")]
        public bool AddReadOnly(string propertyName, bool value)
        {
            return true;
        }
        [Obsolete("没找到合适方法添加Browsable特性")]
        public bool AddBrowsable(string propertyName, bool value)
        {
            return true;
        }
    }
}
