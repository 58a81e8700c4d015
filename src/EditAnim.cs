/*
 * Runs a step-by-step profile edit wizard in which each GameObject in StepList is one page, shown
 * one at a time while a white dot slides sideways to mark the position. On enable, the input
 * controls are found by the name of the page they sit under and filled from User. NextStep then
 * advances page by page; in the "Perfil" scene it also scores the page just left and adds that
 * score to a completion percentage shown as text. The email page can hold the wizard back until a
 * server check answers, and shows an error prefab when the check fails. step and percentaje are
 * shared by all methods, and the reset methods set both back.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EditAnim : MonoBehaviour
{
    /// <summary>
    /// Horizontal distance the dot moves per step: at step 3 it sits 3 * 46 = 138 units right of
    /// its start.
    /// </summary>
    const float dotOffset = 46;
    
    /// <summary>
    /// Found lazily in ResetEditData from the page with the matching name. Each stays null if no
    /// page has that name, and NextStep reads it when that page is left.
    /// </summary>
    InputField data_nombre;
    InputField data_apellido;
    InputField data_email;
    Dropdown data_pais;
    Dropdown data_movil;
    InputField data_area;
    InputField data_numero;
    
    /// <summary>
    /// Index of each dropdown's placeholder option. Any other selected value counts as an answer
    /// when the percentage is scored.
    /// </summary>
    int data_indicePaisElegirAqui;
    int data_indiceMovilElegirAqui;

    /// <summary>
    /// Running completion total. NextStep adds to it and the reset methods set it back to 0.
    /// </summary>
    public float percentaje;
    public Text percentajeTxt;
    public GameObject paqueteAbierto;
    /// <summary>
    /// Index into StepList of the page on screen. It is -1 just before OnEnable's first NextStep.
    /// </summary>
    public int step;
    /// <summary>
    /// Captured once in Start. Every dot placement is an offset from it.
    /// </summary>
    Vector3 originalPos;
    public List<GameObject> StepList;
    public GameObject whiteDot;
    public GameObject sendBtn;
    public GameObject siguienteBtn;
    public GameObject paquete_Edit;
    public GameObject datosExtra_Edit;
    
    void Start()
    {
        // Without a white dot, OnEnable also returns right after refilling the fields, so no page
        // is shown.
        if (whiteDot != null)
        {
            originalPos = whiteDot.transform.position;
        }
        if (SceneManager.GetActiveScene().name == "Perfil")
        {
            percentajeTxt.text = "0%";
        }
    }

    /// <summary>
    /// Every time the wizard is enabled, the fields are filled again from User and it starts over
    /// at step 0 with its Next button shown (step is set to -1, then NextStep).
    /// </summary>
    void OnEnable()
    {
        ResetEditData();
        
        if (whiteDot == null)
        {
            return;
        }

        sendBtn.SetActive(false);
        siguienteBtn.SetActive(true);
        step = -1;
        NextStep();
    }

    /// <summary>
    /// Restores the package to full scale and turns its Animator on, so the animation plays from
    /// that frame.
    /// </summary>
    public void AbrirPrimerPaquete()
    {
        paqueteAbierto.GetComponent<RectTransform>().localScale = Vector3.one;
        paqueteAbierto.GetComponent<Animator>().enabled = true;
    }
    
    /// <summary>
    /// For each page whose name matches one of the known names exactly, it fetches that page's
    /// control once. It then sets the control from User.data when the matching already-flag is set,
    /// and clears it or sets it to the placeholder otherwise. Pages with other names are left
    /// untouched.
    /// </summary>
    void ResetEditData()
    {
        for(int i = 0; i < StepList.Count; i++)
        {
            if(StepList[i].name.CompareTo("Nombre") == 0)
            {
                if(data_nombre == null)
                {
                    data_nombre = StepList[i].GetComponentInChildren<InputField>();
                }

                if (User.alreadyFirstname)
                {
                    data_nombre.text = User.data.firstname;
                }
                else
                {
                    data_nombre.text = string.Empty;
                }
            }
            // The page must be named with this exact spelling; NextStep compares the same string.
            if(StepList[i].name.CompareTo("Apeliido") == 0)
            {
                if(data_apellido == null)
                {
                    data_apellido = StepList[i].GetComponentInChildren<InputField>();
                }
                
                if (User.alreadyLastname)
                {
                    data_apellido.text = User.data.lastname;
                }
                else
                {
                    data_apellido.text = string.Empty;
                }
            }
            if(StepList[i].name.CompareTo("Email") == 0)
            {
                if(data_email == null)
                {
                    data_email = StepList[i].GetComponentInChildren<InputField>();
                }
                
                if (User.alreadyEmail)
                {
                    data_email.text = User.data.email;
                }
                else
                {
                    data_email.text = string.Empty;
                }
            }
            if(StepList[i].name.CompareTo("Pais") == 0)
            {
                if(data_pais == null)
                {
                    data_pais = StepList[i].GetComponentInChildren<Dropdown>();
                }

                if (User.alreadyPais)
                {
                    // The loop does not stop at a match, so the last option with that text wins.
                    // If none match, the dropdown keeps its current value.
                    for (int j = 0; j < data_pais.options.Count; j++)
                    {
                        if (data_pais.options[j].text.CompareTo(User.data.pais) == 0)
                        {
                            data_pais.value = j;
                        }
                    }
                }
                else
                {
                    // Remembers which option is the "Elige aqui" placeholder, so the percentage
                    // only counts a country once it differs from it. The index stays 0 when the
                    // text does not match.
                    for (int j = 0; j < data_pais.options.Count; j++)
                    {
                        if (data_pais.options[j].text.CompareTo("Elige aqui") == 0)
                        {
                            data_indicePaisElegirAqui = j;
                            data_pais.value = j;
                        }
                    }
                }
            }
            if(StepList[i].name.CompareTo("Movil") == 0)
            {
                if(data_movil == null)
                {
                    data_movil = StepList[i].GetComponentInChildren<Dropdown>();
                }

                if (User.alreadyCarrier)
                {
                    for (int j = 0; j < data_movil.options.Count; j++)
                    {
                        if (data_movil.options[j].text.CompareTo(User.data.carrier) == 0)
                        {
                            data_movil.value = j;
                        }
                    }
                }
                else
                {
                    // This placeholder text has a capital A, unlike the country one, and CompareTo
                    // is case-sensitive, so the option text must match it exactly.
                    for (int j = 0; j < data_movil.options.Count; j++)
                    {
                        if (data_movil.options[j].text.CompareTo("Elige Aqui") == 0)
                        {
                            data_indiceMovilElegirAqui = j;
                            data_movil.value = j;
                        }
                    }
                }
            }
            
            if(StepList[i].name.CompareTo("Area") == 0)
            {
                if(data_area == null)
                {
                    data_area = StepList[i].GetComponentInChildren<InputField>();
                }
                
                if (User.alreadyAreaCode)
                {
                    data_area.text = User.data.areaCode;
                }
                else
                {
                    data_area.text = string.Empty;
                }
            }
            
            if(StepList[i].name.CompareTo("Numero") == 0)
            {
                if(data_numero == null)
                {
                    data_numero = StepList[i].GetComponentInChildren<InputField>();
                }
                
                if (User.alreadyPhone)
                {
                    data_numero.text = User.data.phone;
                }
                else
                {
                    data_numero.text = string.Empty;
                }
            }
        }
    }

    /// <summary>
    /// Hides the current page, increments step and shows the next one, then places the dot and
    /// updates the percentage. Calling it on the last page throws. The Next button is hidden on
    /// reaching the last page, so that button cannot trigger the throw.
    /// </summary>
    public void NextStep()
    {
        if (step >= 0)
        {
            StepList[step].SetActive(false);
        }

        step++;

        if (step >= StepList.Count)
        {
            throw new Exception("Step number exceeded registered steps");
        }
        
        if (step >= StepList.Count - 1)
        {
            siguienteBtn.SetActive(false);
        }
        
        StepList[step].SetActive(true);
        // Example: at step 2 the dot sits at originalPos + (92, 0, 0).
        whiteDot.transform.position = originalPos + (Vector3.right * step * dotOffset);
        // Selecting the carrier dropdown and refreshing it makes its label show the value
        // ResetEditData set.
        if (StepList[step].name.CompareTo("Movil") == 0)
        {
            StepList[step].GetComponentInChildren<Dropdown>().Select();
            StepList[step].GetComponentInChildren<Dropdown>().RefreshShownValue();
        }

        // Each time the country page is shown while User has no country, the dropdown goes back to
        // the placeholder, replacing any choice made earlier in this run.
        if (StepList[step].name.CompareTo("Pais") == 0 && !User.alreadyPais)
        {
            Dropdown paisDropdown=StepList[step].GetComponentInChildren<Dropdown>();
            for (int j = 0; j < paisDropdown.options.Count; j++)
            {
                if (paisDropdown.options[j].text.CompareTo("Elige aqui") == 0)
                {
                    data_indicePaisElegirAqui = j;
                    paisDropdown.value = j;
                }
            }
        }

        if (SceneManager.GetActiveScene().name == "Perfil")
        {
            // Integer division: with 12 pages each scored page is worth 100 / 10 = 10, and with 9
            // pages it is worth 14, so seven answers give 98. With exactly two pages this divides
            // by zero and throws.
            int currentPercentaje = 100 / (StepList.Count - 2);
            // Only the page just left is scored, so each page adds at most once per forward pass.
            int checkIndex = step - 1;
            if (checkIndex >= 0)
            {
                if (StepList[checkIndex].name.CompareTo("Nombre") == 0)
                {
                    if (User.alreadyFirstname || !string.IsNullOrEmpty(data_nombre.text))
                    {
                        percentaje += currentPercentaje;
                    }
                }
                if (StepList[checkIndex].name.CompareTo("Apeliido") == 0)
                {
                    if (User.alreadyLastname || !string.IsNullOrEmpty(data_apellido.text))
                    {
                        percentaje += currentPercentaje;
                    }
                }
                // The password, sex and birth pages add their share whenever they are left,
                // without looking at any input.
                if (StepList[checkIndex].name.CompareTo("Contra1") == 0)
                {
                    percentaje += currentPercentaje;
                }
                if (StepList[checkIndex].name.CompareTo("Contra2") == 0)
                {
                    percentaje += currentPercentaje;
                }
                if (StepList[checkIndex].name.CompareTo("Email") == 0)
                {
                    if (User.alreadyEmail || !string.IsNullOrEmpty(data_email.text))
                    {
                        percentaje += currentPercentaje;
                    }
                }
                if (StepList[checkIndex].name.CompareTo("Sexo") == 0)
                {
                    percentaje += currentPercentaje;
                }
                if (StepList[checkIndex].name.CompareTo("Nacimiento") == 0)
                {
                    percentaje += currentPercentaje;
                }
                if (StepList[checkIndex].name.CompareTo("Pais") == 0)
                {
                    // A country counts if User already has one or the dropdown has moved off the
                    // placeholder index.
                    if (User.alreadyPais || data_pais.value != data_indicePaisElegirAqui)
                    {
                        percentaje += currentPercentaje;
                    }
                }
                if (StepList[checkIndex].name.CompareTo("Movil") == 0)
                {
                    if (User.alreadyCarrier || data_movil.value != data_indiceMovilElegirAqui)
                    {
                        percentaje += currentPercentaje;
                    }
                }
                if (StepList[checkIndex].name.CompareTo("Area") == 0)
                {
                    if (User.alreadyAreaCode || !string.IsNullOrEmpty(data_area.text))
                    {
                        percentaje += currentPercentaje;
                    }
                }
                if (StepList[checkIndex].name.CompareTo("Numero") == 0)
                {
                    if (User.alreadyPhone || !string.IsNullOrEmpty(data_numero.text))
                    {
                        percentaje += currentPercentaje;
                    }
                }
            }

            // On the "Disney" page the total is raised to the stored profile percentage if that is
            // higher, then capped at 100. For example, 60 locally and 80 stored gives 80, while
            // 110 locally gives 100.
            if (StepList[step].name.CompareTo("Disney") == 0)
            {
                percentaje = Mathf.Min(Mathf.Max(User.data.profilePercentage, percentaje), 100);
            }
            
            percentajeTxt.text = percentaje.ToString() + "%";
        }
    }

    /// <summary>
    /// Advances at once when the text equals the stored email or is empty. Otherwise it shows a
    /// loader and posts the address to the server, and the callback decides whether to advance.
    /// </summary>
    public void CheckIfMailIsValid(InputField iF)
    {
        if (iF.text == User.data.email)
        {
            NextStep();
        }
        else if (string.IsNullOrEmpty(iF.text))
        {
            NextStep();
        }
        else
        {
            WWWForm form = new WWWForm();
            form.AddField("email", iF.text);
            Loader.InstanceLoader();
            Request.SetHeader("Content-Type", "application/x-www-form-urlencoded");
            Request.DoOnServer("api/v1/user/mailIsRegistered", true, form, CheckIfMailIsValidCallback);
        }
    }
    
    /// <summary>
    /// Advances only when there is no transport error and the body contains "OK". Otherwise it
    /// picks a Spanish message by searching the body for markers, with the same mapping whether or
    /// not the request reported an error. The loader is destroyed in every case.
    /// </summary>
    void CheckIfMailIsValidCallback(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            if (www.text.Contains("OK"))
            {
                Debug.Log(www.text);
                NextStep();
            }
            else if (www.text.Contains("invalidEmail"))
            {
                ErrorMsj("formato de mail inválido");
            }
            else if (www.text.Contains("emailAlreadyRegistered"))
            {
                ErrorMsj("el mail ya se encuentra en uso");
            }
            else
            {
                ErrorMsj("el mail ya se encuentra en uso o su formato es invalido");
            }
        }
        else
        {
            if (www.text.Contains("invalidEmail"))
            {
                ErrorMsj("formato de mail inválido");
            }
            else if (www.text.Contains("emailAlreadyRegistered"))
            {
                ErrorMsj("el mail ya se encuentra en uso");
            }
            else
            {
                ErrorMsj("el mail ya se encuentra en uso o su formato es invalido");
            }
        }

        Loader.DestroyLoader();
    }
    
    /// <summary>
    /// Loads the ErrorMsjMail prefab under the object named "Canvas", writes the message into its
    /// first Text, and centres it at scale one.
    /// </summary>
    void ErrorMsj(string error)
    {
        GameObject go = (GameObject)Instantiate(Resources.Load("ErrorMsjMail"),GameObject.Find ("Canvas").transform);
        go.GetComponentInChildren<Text>().text = error;
        go.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        go.GetComponent<RectTransform>().localScale = Vector3.one;
    }

    /// <summary>
    /// Hides every page and returns the dot and percentage to the start. step becomes 0, but
    /// OnEnable sets it to -1 again before showing page 0.
    /// </summary>
    public void CloseEveryEditStep()
    {
        for (int i = 0; i < StepList.Count; i++)
        {
            StepList[i].SetActive(false);
        }

        step = 0;
        whiteDot.transform.position = originalPos;
        percentaje = 0;
    }

    /// <summary>
    /// Resets only the counters; pages and dot are left as they are.
    /// </summary>
    public void SetStepToCERO()
    {
        step = 0;
        percentaje = 0;
    }

    /// <summary>
    /// The delay is in seconds, and the call is made by method name, so renaming DoNext silently
    /// stops the swap.
    /// </summary>
    public void CountDownToNextStep(int countDown)
    {
        Invoke("DoNext", countDown);
    }
    
    void DoNext() 
    {
        paquete_Edit.SetActive(false);
        datosExtra_Edit.SetActive(true);
    }
}
