/*
 * Runs the admin screens for SFTP data submitters: it lists, creates, edits and shows a submitter
 * record and the data submission types mapped to it. Each POST encrypts the entered password and
 * saves the submitter through BLSFTPDataSubmitter. Only after that save succeeds does it write the
 * type mappings, using the submitter ID returned in AdditionalData. Add inserts every selected
 * type, while Edit compares the selection with the stored mappings and removes or inserts only the
 * difference. A failure rebuilds the dropdown data and shows the form again with a message; a
 * success redirects to List with a flash message.
 */
using WELVEBEX.BLL;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using WELVEBEX.Web.Models;
using WELVEBEX.Web.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Vereyon.Web;

namespace WELVEBEX.Web.Controllers
{
    public class SFTPDataSubmitterController : BaseController
    {
        #region List/Details
        /// <summary>
        /// Shows the submitters the business layer returns for a filter whose only set field is
        /// intStatus = 2, the same status value that Edit and Details use when loading one record.
        /// </summary>
        [HttpGet]
        public ActionResult List()
        {
            SFTP_DataSubmitter oDataSubmitter = new SFTP_DataSubmitter { intStatus = 2 };
            var lstModel = new BLSFTPDataSubmitter().BL_GetDataSubmitterList(oDataSubmitter);

            return View(lstModel);
        }

        #endregion List

        #region Add
        /// <summary>
        /// Loads the submission type choices before the blank form is rendered.
        /// </summary>
        [HttpGet]
        public ActionResult Add()
        {
            UI_FillSFTPDataSubmissionTypeDropDown(null);
            return View();
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Add(SFTPDataSubmitterViewModel pObjDataSubmitterModel)
        {
            // On a validation failure the posted model goes back as it is, so the entered values
            // stay, but the type list must be refilled because ViewBag data does not last between
            // requests.
            if (!ModelState.IsValid)
            {
                UI_FillSFTPDataSubmissionTypeDropDown(null);
                return View(pObjDataSubmitterModel);
            }

            var objBLL = new BLSFTPDataSubmitter();

            // ID 0 marks a new record for the shared insert/update call. The password is stored
            // only in encrypted form, and a new submitter always starts active.
            var objDataSubmitter = new SFTP_DataSubmitter
            {
                DataSubmitterID = 0,
                RIN = pObjDataSubmitterModel.SubmitterRIN,
                UserName = pObjDataSubmitterModel.UserName,
                Password = EncryptDecrypt.Encrypt(pObjDataSubmitterModel.Password),
               
                Active = true,
                CreatedBy = SessionManager.UserID,
                CreatedDate = CommUtil.GetCurrentDateTime()
            };
            try
            {
                var blResp = objBLL.BL_InsertUpdateDataSubmitter(objDataSubmitter);
                // The mappings need the new submitter's ID from blResp.AdditionalData, so they can
                // only be written after this save succeeds.
                if (blResp.Success)
                {
                    //Start Map DataSubmissionType
                    if (pObjDataSubmitterModel.DataSubmissionTypeID != null && pObjDataSubmitterModel.DataSubmissionTypeID.Length > 0)
                    {
                        // Writes one mapping row per selected type. With a null or empty selection
                        // the submitter is saved with no types.
                        foreach (int dataSubmissionTypeID in pObjDataSubmitterModel.DataSubmissionTypeID)
                        {
                            var objMap = new SFTP_MAP_DataSubmitter_DataSubmissionType
                            {
                                DataSubmitterID = blResp.AdditionalData.DataSubmitterID,
                                DataSubmissionTypeID = dataSubmissionTypeID,
                                Active = true,
                                CreatedBy = SessionManager.UserID,
                                CreatedDate = CommUtil.GetCurrentDateTime()
                            };
                            var dsTypeRes = objBLL.BL_InsertDataSubmissionType(objMap);
                            // Throwing sends a failed mapping to the catch block below. The
                            // submitter save and any mappings inserted before it are not undone
                            // there, so an error is shown even though the submitter save already
                            // reported success.
                            if (!dsTypeRes.Success)
                                throw dsTypeRes.Exception;

                        } //End For loop
                    }
                    //End Map DataSubmissionType
                    FlashMessage.Info(blResp.Message);
                    // Redirects after a successful post, so refreshing the browser does not
                    // resubmit the form.
                    return RedirectToAction("List", "SFTPDataSubmitter");
                }
                else
                {
                    // A rejection from the business layer is shown on the same form, with its
                    // message.
                    UI_FillSFTPDataSubmissionTypeDropDown(null);
                    ViewBag.Message = blResp.Message;
                    return View(pObjDataSubmitterModel);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged to text and also raised to ELMAH, and the user sees a
                // generic message instead of the exception text.
                Logger.SendErrorToText(ex);
                UI_FillSFTPDataSubmissionTypeDropDown(null);
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
                ViewBag.Message = "Error occurred while saving DataSubmitter";
                return View(pObjDataSubmitterModel);
            }
        }
        #endregion Add

        #region Edit

        /// <summary>
        /// Loads one submitter into the edit form; the name parameter is not used. A null, zero or
        /// negative id, or an id with no record, redirects to List.
        /// </summary>
        [HttpGet]
        public ActionResult Edit(int? id, string name)
        {
            // For a nullable int, id > 0 is false when id is null, so a missing id falls through
            // to the redirect.
            if (id > 0)
            {
                var oDataSubmitter = new SFTP_DataSubmitter { DataSubmitterID = id ?? 0, intStatus = 2 }; //2 - to include inactive
                var objModel = new BLSFTPDataSubmitter().BL_GetDataSubmitterDetails(oDataSubmitter);
                if (objModel != null)
                {
                    // Decrypts the stored password into both password fields so they start equal.
                    // Parses the stored type IDs into the int array used for the selection, and
                    // turns a null Active into false.
                    var viewModel = new SFTPDataSubmitterViewModel
                    {
                        DataSubmitterID = objModel.DataSubmitterID ?? 0,
                        SubmitterRIN = objModel.RIN,
                        UserName = objModel.UserName,
                        Password = EncryptDecrypt.Decrypt(objModel.Password),
                        ConfirmPassword = EncryptDecrypt.Decrypt(objModel.Password),
                        DataSubmissionTypeID = TrynParse.parseIntArray(objModel.DataSubmissionTypeIds),
                        Active = objModel.Active ?? false
                    };
                    UI_FillSFTPDataSubmissionTypeDropDown(null);
                    return View(viewModel);
                }
                else
                {
                    return RedirectToAction("List", "SFTPDataSubmitter");
                }
            }
            else
            {
                return RedirectToAction("List", "SFTPDataSubmitter");
            }
        }

        /// <summary>
        /// Saves the changes, then brings the type mappings in line with the posted selection.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Edit(SFTPDataSubmitterViewModel pObjDataSubmitterModel)
        {
            if (!ModelState.IsValid)
            {
                UI_FillSFTPDataSubmissionTypeDropDown(null);
                return View(pObjDataSubmitterModel);
            }

            var objBLL = new BLSFTPDataSubmitter();

            // Every save encrypts the posted password again, so the field must hold the plain-text
            // value.
            var objDataSubmitter = new SFTP_DataSubmitter
            {
                DataSubmitterID = pObjDataSubmitterModel.DataSubmitterID,
                RIN = pObjDataSubmitterModel.SubmitterRIN, 
                UserName = pObjDataSubmitterModel.UserName,
                Password = EncryptDecrypt.Encrypt(pObjDataSubmitterModel.Password),
                Active = pObjDataSubmitterModel.Active,
                ModifiedBy = SessionManager.UserID,
                ModifiedDate = CommUtil.GetCurrentDateTime()
            };
            try
            {
                var blResp = objBLL.BL_InsertUpdateDataSubmitter(objDataSubmitter);
                if (blResp.Success)
                {
                    //Start Map DataSubmissionType 
                    {
                        // Gets the current mappings; each row carries its own mapping key,
                        // DSTDSID, and the mapped DataSubmissionTypeID.
                        var mapList = objBLL.BL_GetDataSubmissionTypeList(pObjDataSubmitterModel.DataSubmitterID);
                        int[] mapToAdd = new int[] { };
                        long[] mapIdsToRemove = new long[] { };
                        // If every type is unchecked, no array is posted, so every existing
                        // mapping row is marked for removal and nothing is added.
                        if (pObjDataSubmitterModel.DataSubmissionTypeID == null)
                        {
                            mapIdsToRemove = mapList.Select(t => t.DSTDSID).ToArray(); //To Remove all DataSubmissionType
                        }
                        else
                        {
                            //GET IDS TO REMOVE

                            mapIdsToRemove = mapList.Where(t => !pObjDataSubmitterModel.DataSubmissionTypeID.Contains(t.DataSubmissionTypeID ?? 0)).Select(t => t.DSTDSID).ToArray();

                            //GET IDS TO ADD
                            if (mapList == null || mapList.Count == 0)
                                mapToAdd = pObjDataSubmitterModel.DataSubmissionTypeID; //To Add all DataSubmissionType
                            else
                            {
                                // A null stored type ID counts as 0 here, as it does in the
                                // removal filter above.
                                int[] existingMapDsType = mapList.Select(t => t.DataSubmissionTypeID ?? 0).ToArray();
                                // Except keeps the selected types that are not yet mapped and
                                // drops duplicates. For example, stored {1,2,3} and posted {2,4}
                                // give {4} to add, while the removal filter picks the rows for 1
                                // and 3 and leaves 2 untouched.
                                mapToAdd = pObjDataSubmitterModel.DataSubmissionTypeID.Except(existingMapDsType).ToArray();
                            }
                        }
                        //Remove unwanted
                        foreach (long dsTypeIds in mapIdsToRemove)
                        {
                            var objMap = new SFTP_MAP_DataSubmitter_DataSubmissionType
                            {
                                DSTDSID = dsTypeIds
                            };
                            // Removals run before inserts and are addressed by DSTDSID alone;
                            // their result is not read, so the loop goes on either way.
                            objBLL.BL_RemoveDataSubmissionType(objMap);
                        }
                        //Insert new
                        foreach (int dsTypeIds in mapToAdd)
                        {
                            // DSTDSID 0 marks a new mapping row, tied to the ID the update
                            // returned.
                            var objMap = new SFTP_MAP_DataSubmitter_DataSubmissionType
                            {
                                DSTDSID = 0,
                                DataSubmitterID = blResp.AdditionalData.DataSubmitterID,
                                DataSubmissionTypeID = dsTypeIds,
                                Active = true,
                                CreatedBy = SessionManager.UserID,
                                CreatedDate = CommUtil.GetCurrentDateTime()
                            };
                            var dsTypeRes = objBLL.BL_InsertDataSubmissionType(objMap);
                            // As in Add, a failed insert jumps to the catch block. The submitter
                            // update and the removals above have already been sent and are not
                            // reversed there.
                            if (!dsTypeRes.Success)
                                throw dsTypeRes.Exception;

                        } //End For loop
                    }
                    //End Map DataSubmissionType
                    FlashMessage.Info(blResp.Message);
                    return RedirectToAction("List", "SFTPDataSubmitter");
                }
                else
                {
                    UI_FillSFTPDataSubmissionTypeDropDown(null);
                    ViewBag.Message = blResp.Message;
                    return View(pObjDataSubmitterModel);
                }
            }
            catch (Exception ex)
            {
                Logger.SendErrorToText(ex);
                UI_FillSFTPDataSubmissionTypeDropDown(null);
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
                ViewBag.Message = "Error occurred while saving DataSubmitter";
                return View(pObjDataSubmitterModel);
            }

        }

        /// <summary>
        /// Read-only view of one submitter, which passes the business object straight to the view.
        /// It uses the same id checks and List redirects as the Edit GET, and ignores name.
        /// </summary>
        [HttpGet]
        public ActionResult Details(int? id, string name)
        {
            if (id > 0)
            {
                var oDataSubmitter = new SFTP_DataSubmitter { DataSubmitterID = id ?? 0, intStatus = 2 }; //2 - to include inactive
                var objModel = new BLSFTPDataSubmitter().BL_GetDataSubmitterDetails(oDataSubmitter);
                if (objModel != null)
                {
                    return View(objModel);
                }
                else
                {
                    return RedirectToAction("List", "SFTPDataSubmitter");
                }
            }
            else
            {
                return RedirectToAction("List", "SFTPDataSubmitter");
            }

        }
        #endregion Edit
    }
}
