/*
 * Saves one brand row and returns the affected-row count. StatusMessage is left with a text
 * describing the outcome.
 */
using System;
using SQLite.Net.Async;
using TheBalancer.Model;

namespace TheBalancer.Controller
{
    public class ItemsBrandController : BaseController<Item_Brands>
    {
        public string StatusMessage { get; set; }

        public int AddNewBrandAsync(Item_Brands brand)
        {
            int result = 0;

            try
            {

                // A Brand_Id of 0 marks a row not yet stored, so it is inserted. Any other id
                // updates the row with that key.
                if (brand.Brand_Id == 0)
                {
                    result = dbConn.InsertAsync(brand).Result;
                }
                else
                {
                    result = dbConn.UpdateAsync(brand).Result;
                }


                StatusMessage = string.Format("{0} record(s) added [Name: {1})", result, brand.Brand_Name);
            }
            catch (Exception ex)
            {
                // On any exception, result stays 0. The brand name and the error text are kept in
                // StatusMessage instead.
                StatusMessage = string.Format("Failed to add {0}. Error: {1}", brand.Brand_Name, ex.Message);
            }

            return result;
           
        }
    }
}
