/*
 * Static wrappers over SealDataAccess for the lookup lists: seal types, departments, and persons
 * filtered by type. Each getter turns model rows into a list of display strings, and each adder
 * builds a model and hands it to the data layer. Every method creates its own SealDataAccess. Any
 * exception is logged, then turned into null in the getters or dropped silently in the adders, so
 * callers never see one.
 */
using Origin.Threading;
using SealManamer.Helper;
using SqliteData;
using SqliteData.Model;
using System;
using System.Collections.Generic;

namespace SealManamer.DBServer
{
    public class DBServer_Dictionary
    {
        /// <summary>
        /// 获取数据
        /// </summary>
        /// <returns></returns>
        public static List<string> GetSealType()
        {
            try
            {
                // Returns an empty list when GetSeal yields an empty array, but null when it
                // yields null or when anything throws, so callers must check for null.
                List<string> strings = new List<string>();
                SealDataAccess dataAccess = new SealDataAccess();
                SealModel[] models = dataAccess.GetSeal();
                if (models != null)
                {
                    foreach (var m in models)
                    {
                        // Order follows the array from GetSeal, and duplicate type texts are kept
                        // as they come.
                        strings.Add(m.SealType);
                    }
                    return strings;
                }
                return null;
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return null;
            }
        }

        public static void AddSealType(string sealType)
        {
            try
            {
                SealDataAccess dataAccess = new SealDataAccess();
                // Each new seal type gets a fresh ObjectId string as its key; nothing here checks
                // whether the same type text is already stored.
                SealModel m = new SealModel()
                {
                    SealId = ObjectId.NewId().ToString(),
                    SealType = sealType
                };
                dataAccess.AddSeal(m);
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
            }
        }

        public static List<string> GetDepartment()
        {
            try
            {
                List<string> strings = new List<string>();
                SealDataAccess dataAccess = new SealDataAccess();
                SealDepartmentModel[] models = dataAccess.GetDepartment();

                if (models != null)
                {
                    foreach (var m in models)
                    {
                        strings.Add(m.DepartmentName);
                    }
                    return strings;
                }
                return null;
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return null;
            }
        }

        public static void AddDepartment(string department)
        {
            try
            {
                SealDataAccess dataAccess = new SealDataAccess();
                // Unlike seals and persons, no id is assigned here; only the name is set.
                SealDepartmentModel m = new SealDepartmentModel()
                {
                    DepartmentName = department
                };
                dataAccess.AddDepartment(m);
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
            }
        }
        public static List<string> GetSealPerson(string type)
        {
            try
            {
                List<string> strings = new List<string>();
                SealDataAccess dataAccess = new SealDataAccess();
                // All persons are loaded and then filtered in memory by type.
                SealPersonModel[] models = dataAccess.GetPerson();

                if (models != null)
                {
                    foreach (var m in models)
                    {
                        // The match is exact and case-sensitive; a row with a null PersonType
                        // throws here, and the catch turns that into a null result for the whole
                        // call.
                        if (m.PersonType.Equals(type))
                            strings.Add(m.PersonName);
                    }
                    return strings;
                }
                return null;
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return null;
            }
        }
        public static void AddSealPerson(string type, string name)
        {
            try
            {
                SealDataAccess dataAccess = new SealDataAccess();
                // Type and name are stored as given, keyed by a fresh ObjectId string.
                SealPersonModel m = new SealPersonModel()
                {
                    PersonId = ObjectId.NewId().ToString(),
                    PersonName = name,
                    PersonType = type
                };
                dataAccess.AddPerson(m);
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
            }
        }
    }
}
